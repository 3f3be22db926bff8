/*
 * After the first scene finishes loading, dispatches one ABGroupEvent for each configured A/B
 * group key and value, then unsubscribes so this happens once.
 */
using Analytics.Events;
using Service;

namespace Analytics
{
	using UnityEngine;
	using Advertisements.Events;
	using Rewards;
	using gs;
	using Util;

	public class ABGroupAnalytics : MonoBehaviour
	{
		// Use this for initialization
		void Start()
		{
			GlobalState.SceneService.OnFinishedLoading += DispatchABGroupEvents;
		}

		private void DispatchABGroupEvents()
		{
			GlobalState.SceneService.OnFinishedLoading -= DispatchABGroupEvents;

			EventService Events = GlobalState.EventService;
			GameConfig Config = SingletonBehaviour<GlobalState>.Instance.Config;

			// A null group map sends nothing.
			if (Config.abGroups != null)
			{
				foreach (var group in Config.abGroups)
				{
					Events.Dispatch(new ABGroupEvent(group.Key, group.Value));
				}
			}
		}
	}
}
