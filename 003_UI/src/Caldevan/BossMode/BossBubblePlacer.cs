using System;
using Model;
using UnityEngine;

namespace Caldevan.BossMode {

	/// <summary>
	/// Puts the boss's bubbles on the board: SpawnPuzzle (from the boss's animator) builds the
	/// puzzle of the shields broken so far (the first is built by the level's load), in place of
	/// the one before, tells NextPuzzleLoadedEvent and raises OnComplete.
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
			var level = FindObjectOfType<Level>();
			var next = level != null && level.Goal != null ? level.Goal.CurrentValue : 0;
			if (level != null && next != LevelLoader.currentLevelLoaded && next < level.Loader.LevelData.Puzzles.Length) {
				// Sent while the finished puzzle is still the current one; its bubbles give way.
				GlobalState.EventService.Dispatch(new StartNextPuzzleEvent());
				foreach (var data in level.Loader.bubbleMap.Values) {
					if (data.model.gameObject != null) {
						Destroy(data.model.gameObject);
					}
				}
				Level.levelState.currentPuzzleColorTotals.Clear();
				LevelLoader.currentLevelLoaded = next;
				BubbleFactory.GetFactory().Configuration = level.Loader.CurrentConfiguration;
				level.Loader.CreateLevel();
			}
			GlobalState.EventService.Dispatch(new NextPuzzleLoadedEvent());
			if (OnComplete != null) {
				OnComplete();
			}
		}
	}
}
