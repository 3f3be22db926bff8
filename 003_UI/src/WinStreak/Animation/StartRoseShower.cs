/*
 * Animator state behaviour: entering its state dispatches StartRoseShowerEvent, which
 * WinStreakPopup answers by activating its rose shower.
 */
using UnityEngine;
using WinStreak.Event;

namespace WinStreak.Animation {
	public sealed class StartRoseShower : StateMachineBehaviour {
		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
			GlobalState.EventService.Dispatch(new StartRoseShowerEvent());
		}
	}
}
