/*
 * Asks event handlers for a seed. When none sets one, the sentinel -1 is left in place and a fresh
 * value from 0 to 65535 is drawn instead.
 */
using UnityEngine;
using Event;

/// <summary>
/// This class provides an event for requesting a random number generator seed
/// </summary>
public class RequestSeededRandomEvent : GameEvent
{
	public RequestSeededRandomEvent()
	{
	}

	public static int Dispatch()
	{
		var requestSeededRandomEvent = new RequestSeededRandomEvent();

		GlobalState.EventService.Dispatch(requestSeededRandomEvent);

		int randomSeed = requestSeededRandomEvent.randomSeed;

		if (randomSeed == -1)
		{
			System.Random random = new System.Random();

			randomSeed = random.Next(0, ushort.MaxValue + 1);
		}

		return randomSeed;
	}

	public void SetRandomSeed(int value)
	{
		if (value != -1)
		{
			// Example: -70000 becomes 70000 % 65535 = 4465, so stored seeds fall between 0 and
			// 65534.
			value = Mathf.Abs(value) % ushort.MaxValue;
		}

		randomSeed = value;
	}

	int randomSeed = -1;
}
