/*
 * Event reporting that a slide-out notice instance has begun showing.
 */
using UnityEngine;

namespace Slideout
{
	public sealed class SlideoutStartEvent : GameEvent
	{
		public GameObject instance;

		public SlideoutStartEvent ( GameObject instance )
		{
			this.instance = instance;
		}
	}
}
