/*
 * Enum of two languages, where Russian is pinned to 0 and English follows as 1.
 */
using UnityEngine;


public enum Language
{
    Russian = 0,
    English
}
