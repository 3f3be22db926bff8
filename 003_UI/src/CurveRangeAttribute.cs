/*
 * An inspector attribute that carries time and value limits for a curve field. The limits default
 * to the full float range.
 */
using UnityEngine;

public class CurveRangeAttribute : PropertyAttribute
{
	public float minTime = float.MinValue;
	public float maxTime = float.MaxValue;

	public float minValue = float.MinValue;
	public float maxValue = float.MaxValue;

	public CurveRangeAttribute(float minTime, float maxTime, float minValue, float maxValue)
	{
		this.minTime = minTime;
		this.maxTime = maxTime;
		this.minValue = minValue;
		this.maxValue = maxValue;
	}

	public CurveRangeAttribute()
	{
	} // this construct required for the initialization of the attribute without values, just to create class path directly -> [CurveRangeAttribute]

	public Rect Ranges
	{
		get
		{
			// Fills x and y with minTime and minValue, and width and height with the time and value
			// spans. For example, limits of 0 to 1 in time and -1 to 1 in value give x 0, y -1,
			// width 1, height 2.
			return new Rect(minTime, minValue, maxTime - minTime, maxValue - minValue);
		}
	}
}
