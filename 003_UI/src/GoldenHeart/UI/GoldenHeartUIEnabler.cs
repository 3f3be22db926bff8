/*
 * Sets up UI for the current Golden Heart booster state on each enable, then relays later booster
 * changes. The initial state uses the two switch events, while GoldenHeartActivateEvent uses the
 * activate and deactivate events, so both pairs need inspector wiring.
 */
namespace GoldenHeart.UI
{
	using UnityEngine;
	using UnityEngine.Events;
	
	/// <summary>
	/// Enables and disables GameObjects based on state of Golden Heart booster
	/// </summary>
	public class GoldenHeartUIEnabler : MonoBehaviour
	{
		#region Serialized Variables
		[SerializeField]
		private UnityEvent switchToGoldenHeart;
		[SerializeField]
		private UnityEvent switchToStandard;
		[SerializeField]
		private UnityEvent onActivateEvent;
		[SerializeField]
		private UnityEvent onDeactivateEvent;
		#endregion
		
		protected void OnEnable()
		{
			GlobalState.EventService.AddEventHandler<GoldenHeartActivateEvent>(HandleGoldenHeartBoosterEvent);
        
			if (GlobalState.User.purchasables.hearts.GoldenHeartIsActive)
			{
				switchToGoldenHeart.Invoke();
			}
			else
			{
				switchToStandard.Invoke();
            }
		}

		protected void OnDisable()
		{
			// Matches the add in OnEnable, so a disabled object receives no booster events.
			GlobalState.EventService.RemoveEventHandler<GoldenHeartActivateEvent>(HandleGoldenHeartBoosterEvent);
		}

		#region Private Helper Methods
		private void HandleGoldenHeartBoosterEvent(GoldenHeartActivateEvent livesBoosterEvent)
		{
			if (livesBoosterEvent.IsActive)
			{
				onActivateEvent.Invoke();
			}
			else
			{
				onDeactivateEvent.Invoke();
			}
		}
		#endregion
		
		private void Start()
		{
			// Start re-runs OnEnable, repeating the state check and the handler registration.
			OnEnable();
		}
	}
}
