/*
 * Inspector attribute with no members, allowed only on properties.
 */
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Property)]
public class ExposePropertyAttribute : PropertyAttribute { }
