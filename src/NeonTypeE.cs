/*
 * Neon type choice, where None is the zero default before Simple and Flickering.
 */
using UnityEngine;

public enum NeonTypeE
{
    None,
    Simple,
    Flickering
}
