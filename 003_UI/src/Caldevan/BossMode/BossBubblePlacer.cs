using System;
using Model;
using UnityEngine;

namespace Caldevan.BossMode {

	/// <summary>
	/// Puts the boss's bubbles on the board: SpawnPuzzle (from the boss's animator) builds the
	/// level loader's current puzzle, tells NextPuzzleLoadedEvent and raises OnComplete.
	/// </summary>
	public sealed class BossBubblePlacer : BubblePlacer {

		[SerializeField]
		Transform bubbleContainer;

		public event Action OnComplete;

		public override GameObject PlaceBubble(BubbleData data) {
			var bubble = CreateBubble(data);
			if (bubble != null) {
				if (bubbleContainer != null) {
					bubble.transform.SetParent(bubbleContainer, false);
				}
				bubble.transform.localPosition = data.WorldPosition;
			}
			return bubble;
		}

		public void SpawnPuzzle() {
			var loader = FindObjectOfType<LevelLoader>();
			if (loader != null && loader.LevelData != null) {
				loader.CreateLevel();
			}
			GlobalState.EventService.Dispatch(new NextPuzzleLoadedEvent());
			if (OnComplete != null) {
				OnComplete();
			}
		}
	}
}
