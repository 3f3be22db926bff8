/*
 * Marker for string fields that hold an event type name, such as AnimatorEventListener.eventName;
 * it is allowed once per field.
 */
using System;
using UnityEngine;

[System.AttributeUsage(System.AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
public sealed class EventNameAttribute : PropertyAttribute
{
}
