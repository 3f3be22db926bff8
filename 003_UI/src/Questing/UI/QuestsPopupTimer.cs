/*
 * Specializes the quests countdown for the popup: when the low-time state flips, the time text is
 * recolored and a low or normal animator trigger fires, and each QuestTimePurchasedEvent plays the
 * add-time animation.
 */
using UnityEngine;

namespace Questing.UI
{
	/// <summary>
	/// Updates time text in the Quests popup
	/// </summary>
	public class QuestsPopupTimer : QuestsTimerTextUpdater
	{
		private const string ADD_TIME_TRIGGER = "AddTime";
		private const string LOW_TIME_TRIGGER = "LowTime";
		private const string NORMAL_TIME_TRIGGER = "NormalTime";

		[SerializeField]
		private Color lowTimeColor;
		[SerializeField]
		private Animator timerAnimator;

		private Color baseColor;
		private bool baseColorCaptured;

		protected override void SetTarget()
		{
			// The color is captured once, before base.SetTarget can apply the low-time color, so
			// baseColor keeps the text's starting color for later restores.
			if (!baseColorCaptured)
			{
				baseColor = text.color;
				baseColorCaptured = true;
			}
			base.SetTarget();
		}

		protected override void ToggleLowOnTimeEffect(bool lowOnTime)
		{
			// Toggle color
			text.color = lowOnTime ? lowTimeColor : baseColor;
			// Toggle animation
			timerAnimator.SetTrigger(lowOnTime ? LOW_TIME_TRIGGER : NORMAL_TIME_TRIGGER);
		}

		protected override void Start()
		{
			base.Start();

			GlobalState.EventService.AddEventHandler<QuestTimePurchasedEvent>(OnQuestTimePurchased);
		}

		protected override void OnDestroy()
		{
			GlobalState.EventService.RemoveEventHandler<QuestTimePurchasedEvent>(OnQuestTimePurchased);
		}

		private void OnQuestTimePurchased(QuestTimePurchasedEvent gameEvent)
		{
			timerAnimator.SetTrigger(ADD_TIME_TRIGGER);
		}
	}
}
