/*
 * Event reporting that a shown slide-out notice instance has finished.
 */
using UnityEngine;

namespace Slideout
{
	public sealed class SlideoutCompleteEvent : GameEvent
	{
		public GameObject instance;

		public SlideoutCompleteEvent ( GameObject instance )
		{
			this.instance = instance;
		}
	}
}
