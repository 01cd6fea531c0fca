/*
 * Marker attribute with no members that can be applied only to properties.
 */
using UnityEngine;
using System;

[AttributeUsage(AttributeTargets.Property)]
public class ExposePropertyAttribute : Attribute
{
}
