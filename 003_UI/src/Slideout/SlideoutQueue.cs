/*
 * Shows the slide-out notices one at a time, in the order they are asked for. Each shown notice
 * carries a SlideoutInstance, which blocks popups and input until the notice goes away (its
 * animation destroys it); then the next one shows, and when none is left the queue reports it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Slideout
{
	public sealed class SlideoutQueue : MonoBehaviour
	{
		private readonly Queue<GameObject> prefabs = new Queue<GameObject>();

		private SlideoutInstance shown;

		public void Start ()
		{
			GlobalState.EventService.AddEventHandler<ShowSlideoutEvent>( OnShowSlideout );
		}


		/// <summary>
		/// Stops listening to the notice it shows too, so a scene being unloaded reports nothing.
		/// </summary>
		public void OnDestroy ()
		{
			GlobalState.EventService.RemoveEventHandler<ShowSlideoutEvent>( OnShowSlideout );
			if( shown != null )
				shown.OnComplete -= OnSlideoutComplete;
		}


		private void OnShowSlideout ( ShowSlideoutEvent gameEvent )
		{
			prefabs.Enqueue( gameEvent.prefab );
			if( shown == null )
				ShowNext();
		}


		private void ShowNext ()
		{
			GameObject instance = Instantiate( prefabs.Dequeue(), transform, false );
			instance.SetActive( true );
			shown = instance.GetComponent<SlideoutInstance>();
			if( shown == null )
			{
				shown = instance.AddComponent<SlideoutInstance>();
			}
			shown.OnComplete += OnSlideoutComplete;
			GlobalState.EventService.Dispatch( new SlideoutStartEvent( instance ) );
		}


		private void OnSlideoutComplete ( SlideoutInstance instance )
		{
			shown = null;
			GlobalState.EventService.Dispatch( new SlideoutCompleteEvent( instance.gameObject ) );
			if( prefabs.Count > 0 )
				ShowNext();
			else
				GlobalState.EventService.Dispatch( new SlideoutQueueCompleteEvent() );
		}
	}
}
