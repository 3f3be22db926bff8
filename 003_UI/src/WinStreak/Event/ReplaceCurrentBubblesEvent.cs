/*
 * Event data for replacing bubbles: the bubble definition, an overlay name, an amount, and a
 * callback that takes a GameObject.
 */
using System;
using UnityEngine;

namespace WinStreak.Event {
	public sealed class ReplaceCurrentBubblesEvent : GameEvent {
		public readonly int amount;
		public readonly string overlay;
		public readonly Action<GameObject> modify;
		public readonly BubbleDefinition definition;

		/// <summary>
		/// The parameter order (definition, overlay, amount, modify) differs from the field order,
		/// so match arguments by name.
		/// </summary>
		public ReplaceCurrentBubblesEvent(BubbleDefinition definition, string overlay, int amount, Action<GameObject> modify) {
			this.amount = amount;
			this.overlay = overlay;
			this.modify = modify;
			this.definition = definition;
		}
	}
}
