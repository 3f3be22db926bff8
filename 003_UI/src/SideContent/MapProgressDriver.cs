/*
 * Sets the side-content map's shown progress when the map starts. If progress changed since the
 * last visit, it plays a win or lose sequence on the next frame. It talks to the map only through
 * events: SetMapProgressEvent for the buttons, MapProgressLostEvent for the poof, and the
 * avatar-move events.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace SideContent {
	public class MapProgressDriver : MonoBehaviour {

		private const string EVENT_ID = "side_content";

		[SerializeField] private float resetProgressDelay;

		private void Start() {
			// Uses the first live event whose key starts with "side_content"; First throws if
			// there is none.
			var currentEvent = GlobalState.LiveEventService.Events.Where(result => result.Key.StartsWith(EVENT_ID)).First().Value;

			if(GlobalState.User.sideContentLoseLevel) {
				currentEvent.Progress = 0;
				GlobalState.User.sideContentLoseLevel = false;
			}

			// An unfinished event with a stored PreviousProgress shows that value first, so the
			// change can be animated from it. For example, previous 2 and progress 3 shows 2, then
			// the win sequence moves to 3.
			int progress = !currentEvent.Complete && currentEvent.PreviousProgress != -1 ? currentEvent.PreviousProgress : currentEvent.Progress;
			
			SetBaseState(progress, currentEvent.Complete);

			if(!currentEvent.Complete && currentEvent.PreviousProgress > -1) {
				Util.FrameUtil.OnNextFrame(() => {
					if(currentEvent.Progress > currentEvent.PreviousProgress) {
						RunWinSequence(currentEvent.Progress);
						GlobalState.EventService.Dispatch<MovePlayerAvatarEvent>(new MovePlayerAvatarEvent());
					}
					else if(currentEvent.Progress < currentEvent.PreviousProgress) {
						RunLoseSequence();
					}
					// This runs after a win, after a loss and also when progress did not change.
					currentEvent.ResetPreviousProgress();
				});
			}
		}

		private void SetBaseState(int progress, bool complete) {
			Util.FrameUtil.AtEndOfFrame(() => {
				GlobalState.EventService.Dispatch<SetMapProgressEvent>(new SetMapProgressEvent(progress, complete));
			});
		}
		
		private void RunLoseSequence() {
			var eventService = GlobalState.EventService;
			eventService.Dispatch<MapProgressLostEvent>(new MapProgressLostEvent());

			// Reset after avatar exit
			Util.FrameUtil.AfterDelay(resetProgressDelay, () => {
				eventService.Dispatch<SetMapProgressEvent>(new SetMapProgressEvent(0));
			});
		}

		private void RunWinSequence(int currentProgress) {
			var eventService = GlobalState.EventService;
			eventService.Dispatch<SetMapProgressEvent>(new SetMapProgressEvent(currentProgress));
			eventService.Dispatch<PrepareForAvatarMoveEvent>(new PrepareForAvatarMoveEvent());
		}
	}
}
