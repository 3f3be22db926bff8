/*
 * Switches the aim line to the extended setting from the global config. It does this once when
 * built and again on every ReadyForNextBubbleEvent.
 */
using Model;
using Util;
namespace Modifiers
{
	[LevelModifier(LevelModifierType.ExtendedAimline)]
	public sealed class ExtendedAimlineModifier : LevelModifier
	{
		private readonly AimLine aimline;

		public ExtendedAimlineModifier()
		{
			aimline = UnityEngine.Object.FindObjectOfType<AimLine>();
			// Applying the setting right away covers the current bubble, before the first event
			// arrives.
			OnReadyForNextBubble();
			GlobalState.EventService.AddEventHandler<ReadyForNextBubbleEvent>(OnReadyForNextBubble);
		}

		public void SetData(string data)
		{
		}

		private void OnReadyForNextBubble()
		{
			aimline.ModifyAimline(SingletonBehaviour<GlobalState>.Instance.Config.aimline.extended);
		}
	}
}
