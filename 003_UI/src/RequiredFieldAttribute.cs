/*
 * Marks a field as required and can carry an interface type. Because of the Conditional attribute,
 * usages are kept only in builds that define UNITY_EDITOR.
 */
using System;
using System.Diagnostics;
using UnityEngine;

[Conditional("UNITY_EDITOR"), AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
public class RequiredFieldAttribute : PropertyAttribute
{
    public RequiredFieldAttribute()
    {

    }

    public Type RequiredInterface { get; set; }
}
