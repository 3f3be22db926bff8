/*
 * Reads a curve's end time from its last key; an empty curve throws.
 */
using UnityEngine;

public static class AnimationCurveExtensions
{
	public static float EndTime(this AnimationCurve curve)
	{
		var keys = curve.keys;
		var key = keys[keys.Length - 1];
		return key.time;
	}
}
