/*
 * Carries the prefab of a slide-out notice that should be shown.
 */
using UnityEngine;

namespace Slideout
{
	public sealed class ShowSlideoutEvent : GameEvent
	{
		public GameObject prefab;

		public ShowSlideoutEvent ( GameObject prefab )
		{
			this.prefab = prefab;
		}
	}
}
