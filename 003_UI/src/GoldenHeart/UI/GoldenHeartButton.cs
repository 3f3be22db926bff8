/*
 * Drives a Golden Heart button: a tap spends a held golden heart, or opens the info popup when
 * none are held. Animator bools and the object's active flag follow the hearts state.
 * SetAnimatorState re-runs on enable, on start, after a local activation and on each
 * GoldenHeartActivateEvent, while the receive event only fires the animator trigger. Handlers are
 * added in Awake and removed in OnDestroy, so they stay registered while the object is inactive.
 */
namespace GoldenHeart.UI
{
	using UnityEngine;

	using global::UI.Popup;
	
	public class GoldenHeartButton : MonoBehaviour
	{
		[Tooltip("Option to hide this GameObject while Golden Heart Booster is Active")]
		public bool hideWhileBoosterActive;
		
		#region Serialized Variables
		[SerializeField]
		protected Animator attachedAnimator;
		[SerializeField]
		private Sound.SoundDefinition activateSound;
		#endregion

		#region Constants
		private const string GOLDEN_HEART_AVAILABLE = "isAvailable";
		private const string GOLDEN_HEART_ACTIVATED = "isActivated";
		private const string GOLDEN_HEART_RECEIVED = "triggerReceive";
		#endregion

		#region Properties
		private State.Hearts HeartsUserState
		{
			get { return GlobalState.User.purchasables.hearts; }
		}
		#endregion
		
		public void ActivateOrBuy()
		{
			// Only a count of exactly zero opens the info popup; any other count goes to Activate.
			if (HeartsUserState.GoldenHeartQuantity == 0)
			{
				ShowInfo();
			}
			else 
			{
				Activate();
			}
		}

		#region Lifecycle Methods
		private void OnEnable()
		{
			SetAnimatorState();
		}

		private void Start()
		{
			SetAnimatorState();
		}

		private void Awake()
		{
			GlobalState.EventService.AddEventHandler<GoldenHeartReceiveEvent>(OnReceivedGoldenHeart);
			GlobalState.EventService.AddEventHandler<GoldenHeartActivateEvent>(SetAnimatorState);
		}

		private void OnDestroy()
		{
			GlobalState.EventService.RemoveEventHandler<GoldenHeartReceiveEvent>(OnReceivedGoldenHeart);
			GlobalState.EventService.RemoveEventHandler<GoldenHeartActivateEvent>(SetAnimatorState);
		}
		
		private void OnReceivedGoldenHeart()
		{
			attachedAnimator.SetTrigger(GOLDEN_HEART_RECEIVED);
		}
		#endregion

		#region Private Helper Functions
		private void Activate()
		{
			Sound.PlaySoundEvent.Dispatch(activateSound);
			HeartsUserState.ActivateGoldenHeart();
			// State is re-read right after activation so the animator shows the new active flag at
			// once.
			SetAnimatorState();
		}

		private void ShowInfo()
		{
			Sound.PlaySoundEvent.Dispatch(GlobalState.AssetService.LoadAsset<Sound.SoundDefinition>("UIClick"));
			GlobalState.PopupService.EnqueueInFront (new PopupConfig(){ Type = PopupType.GoldenHeartInfo, Priority = PopupPriority.High});
		}

		private void SetAnimatorState()
		{
			// Hidden whenever lives are unlimited; otherwise shown unless hideWhileBoosterActive
			// is set and the booster runs. Example: UnlimitedLives false, hide flag true, booster
			// active gives false, so the button disappears.
			gameObject.SetActive(!HeartsUserState.UnlimitedLives && (!hideWhileBoosterActive || !HeartsUserState.GoldenHeartIsActive));
			attachedAnimator.SetBool(GOLDEN_HEART_ACTIVATED, HeartsUserState.GoldenHeartIsActive);
			attachedAnimator.SetBool(GOLDEN_HEART_AVAILABLE, HeartsUserState.GoldenHeartQuantity > 0);
		}
		#endregion
	}
}
