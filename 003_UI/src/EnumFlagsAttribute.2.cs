/*
 * Marker attribute without data, tagging serialized fields for an editor property drawer.
 */
using UnityEngine;

public class EnumFlagsAttribute : PropertyAttribute
{
}
