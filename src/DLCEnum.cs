/*
 * Declares one enumeration whose first member, None, is explicitly zero, so a default-initialized
 * value reads as None.
 */
using UnityEngine;

public enum DLCEnum {
    None = 0, Japan, USA, Europe
}
