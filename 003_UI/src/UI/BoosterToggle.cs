using Analytics;
using Booster;
using Model.Boosters;
using Registry;
using System;
using UI.Popup;
using Store;
using Sound;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Util;
using System.Collections.Generic;
using static GameConfig;

namespace UI
{
    /// <summary>
    /// Responsible for toggle management of boosters
    /// </summary>
    public abstract class BoosterToggle : MonoBehaviour, Registry.Blockade
    {
        private const string ANIMATOR_IS_UNLOCKED = "isUnlocked";
        private const string ANIMATOR_IS_AVAILABLE = "isAvailable";
        private const string ANIMATOR_IS_ACTIVATED = "isActivated";
        private const string ANIMATOR_IS_RETURNED = "isReturned";
        
        /// <summary>
        /// The boosters factory.
        /// </summary>
        [SerializeField]
        protected BoosterFactory boosterFactory;

        /// <summary>
        /// The booster's text updater
        /// </summary>
        [SerializeField]
        protected BoostersTextUpdater textUpdater;

        [SerializeField]
        private Animator animator;        
        
        [SerializeField]
        private Image icon;
        
        [SerializeField]
        private GameObject purchasedBoosterPrefab;

        [SerializeField]
        private UnityEvent onActivate;

        [SerializeField]
        private UnityEvent onDeactivate;                

		/// <summary>
		/// The booster
		/// </summary>
        protected BoosterDefinition definition;

		/// <summary>
		/// Is this toggle forced to be active?, in this case, ignores the button toggle value.
		/// </summary>
        protected bool forceToggle = false;		

		/// <summary>
		/// Gets the count of this booster in the user's account.
		/// </summary>
		/// <value>The count.</value>
		protected long Count { get { return GlobalState.User.purchasables.boosters[definition.BoosterName]; }}

        public virtual BlockadeType BlockadeType
        {
            get { return BlockadeType.Input; }
        }

        /// <summary>
        /// Toggle the specified isOn.
        /// Dispatches a <see cref="BoosterTappedEvent"/> event.
        /// If the user count is 0 and is toggled on, then the booster <see cref="PurchasePopup"/>
        /// is enqueued in front. 
        /// In case the user count is equal or above 1, <see cref="OnActivate"/> is invoked.		
        /// </summary>
        /// <param name="isOn">If set to <c>true</c> is o.</param>
        public void Toggle(bool isOn)
        {
            // Taps are ignored while a purchased-booster animation holds its blockade.
            bool purchasedBoosterAnimationBlocked = GlobalState.Blockade.IsBlocked(BlockadeType.PurchasedBooster);
			if(purchasedBoosterAnimationBlocked)
			{
				return;
			}
			
            GlobalState.EventService.Dispatch(new BoosterTappedEvent());
            
            // Owning any of this booster means the tap toggles it. With none owned, only a tap
            // that turns it on opens the purchase popup.
            if (Count > 0)
            {                
                OnActivate(isOn);
            }
            else if (isOn)
            {
                if(!GlobalState.PopupService.Exists(PopupType.PurchaseBooster))
                {
                    if (GlobalState.DailyChallengeService.EventPopupShowed)
                        GlobalState.PopupService.EnqueueInFrontAuxAndClose(CreatePurchasePopupConfig());
                    else
                        /*
                        * This popup config will unblock player events in case its closed as it was created from an user event.
                        * The unblock will be initiated by the Popup close action.
                        */ 
                        GlobalState.PopupService.EnqueueInFront(CreatePurchasePopupConfig());
                }
                PlayBoosterDefaultSound();
                // The toggle is forced back off, because the player owns none to activate.
                GetComponent<Toggle>().isOn = false;
            }
        }

        /// <summary>
        /// Called when the booster should be activated.
        /// </summary>        
        protected virtual void OnActivate(bool isOn)
        {            
            animator.SetBool(ANIMATOR_IS_ACTIVATED, isOn);
        
            // With the booster on, the shown count is reduced by one to preview its use.
            textUpdater.Offset = !isOn ? 0 : -1;

            if (isOn)
            {
                onActivate.Invoke();
                PlayBoosterActivationSound();
                GlobalState.EventService.Dispatch(new BoosterToggledEvent());
            }
            else
            {
                onDeactivate.Invoke();
                PlayBoosterDefaultSound();
            }

            GetComponent<Toggle>().isOn = isOn;
        }
        
        private void OnEnable()
        {
            // Brings the animator back in line with the toggle state when the object is
            // re-enabled.
            animator.SetBool(ANIMATOR_IS_ACTIVATED, ToogleIsOn());
        
            /* 
             * This overrides the animation to the non active state if the OnEnable method is called because
             * this boosterbutton has been activated by the paddle
             */
            if (ToogleIsOn())
            {
                animator.SetBool(ANIMATOR_IS_RETURNED, true);
            }            
        }

        protected virtual void Start()
        {
            GlobalState.EventService.AddEventHandler<PurchaseBoosterEvent>(OnPurchaseBooster);
            GlobalState.EventService.AddEventHandler<PurchaseSuccessEvent>(Unblock);
        }

        protected virtual void OnDestroy()
        {
            GlobalState.EventService.RemoveEventHandler<PurchaseBoosterEvent>(OnPurchaseBooster);
            GlobalState.EventService.RemoveEventHandler<PurchaseSuccessEvent>(Unblock);
        }

		/// <summary>
		/// Creates a <see cref="PurchasePopup"/> popup config for booster hints with the parent's booster reference.		
		/// </summary>
		/// <returns>The configured purchase popup configuration</returns>
		protected virtual BoosterPopupConfig CreatePurchasePopupConfig()
		{
			// Both confirming and closing the popup lift the input blockade.
			var purchasedAffirmativeActionList = new List<Action> { Unblock };
			var purchasedCloseActionList = new List<Action> { Unblock };

			return new BoosterPopupConfig()
			{
				Type = PopupType.PurchaseBooster,
				booster = definition,
				headerImageSprite = definition.Icon,
				levelID = -1,
				closeActions = purchasedCloseActionList,
				affirmativeActions = purchasedAffirmativeActionList
			};
		}

        /// <summary>
        /// Setups the booster.
        /// </summary>        
        protected void SetupBooster(BoosterType type)
        {
            definition = boosterFactory.GetDefinition(type);

            CheckItem();
            icon.sprite = definition.Icon;
            // The first text field is given the booster name, which the text updater uses to look
            // up the count.
            textUpdater.fields[0] = definition.BoosterName;
            textUpdater.Refresh();
        }

        protected void CheckItem()
        {
            animator.SetBool(ANIMATOR_IS_UNLOCKED, true);
            animator.SetBool(ANIMATOR_IS_AVAILABLE, Count > 0);
        }

        /// <summary>
        /// Updates the toggle button state.
        /// </summary>        
        protected void UpdateButtonState()
        {
            CheckItem();
            bool toggleIsOn = ToogleIsOn();
            animator.SetBool(ANIMATOR_IS_ACTIVATED, toggleIsOn);
        }

        /// <summary>
        /// Checks if this toggle is supposed to be forced to be on.
        /// </summary>
        /// <returns><c>true</c>, if this toggle is on.</returns>
        protected virtual bool ToogleIsOn()
        {
            // When forceToggle is set, the toggle reads as on whatever the Toggle component says.
            return !forceToggle ? GetComponent<Toggle>().isOn : forceToggle;
        }

        private void PlayBoosterActivationSound()
        {
            PlaySoundEvent.Dispatch(definition.ActivationUISound);
        }

        /// <summary>
        /// Plays the default booster sound.
        /// </summary>
        protected void PlayBoosterDefaultSound()
        {
            var defaultUISoundDefinition = GlobalState.AssetService.LoadAsset<SoundDefinition>("UIClick");
            PlaySoundEvent.Dispatch(defaultUISoundDefinition);
        }

        private void OnPurchaseBooster(PurchaseBoosterEvent gameEvent)
        {
            // Only the toggle whose booster name matches the purchased one plays the animation.
            if (gameEvent.Name == definition.BoosterName && purchasedBoosterPrefab != null)
            {
                var instance = Instantiate(purchasedBoosterPrefab, transform);
                var purchasedBoosterController = instance.GetComponent<PurchasedBoosterController>();

                var screenMiddlePoint = new Vector3(Screen.width / 2f, Screen.height / 2f);
                var centerOfScreen = Vector3.one;
                var activeSceneName = SceneManager.GetActiveScene().name;

                // Outside the Level and BossLevel scenes, the effect is moved onto the TopUI
                // layer.
                if (activeSceneName != "Level" && activeSceneName != "BossLevel")
                {
                    instance.SetLayer(Convert.ToInt32(Layers.TopUI));
                    centerOfScreen = Level.MainCamera.ScreenToWorldPoint(screenMiddlePoint);                    
                }
                else
                {
                    centerOfScreen = Level.MainCamera.ScreenToWorldPoint(screenMiddlePoint);
                }               

                // Position and scale are applied on the next frame, after the new instance has
                // been laid out.
                FrameUtil.OnNextFrame(delegate
                {
                    (instance.transform as RectTransform).position = new Vector3(centerOfScreen.x, centerOfScreen.y, transform.position.z);
                    instance.transform.localScale = Vector3.one;
                });

                // The shown count is held down by one while the animation plays.
                textUpdater.Offset = -1;
                
                // Input stays blocked until the animation completes or a purchase succeeds.
                GlobalState.Blockade.Add(this);

                purchasedBoosterController.OnComplete += OnPurchasedBoosterComplete;
                purchasedBoosterController.Play(icon.sprite);
            }
        }

        /// <summary>
        /// This implementation unblock player as default. In case an overriding implementation keeps
        /// the player blocked, theres needs to sure unblock it by invocking Unblock method.
        /// </summary>
        public virtual void OnPurchasedBoosterComplete(PurchasedBoosterController controller)
        {
            // The handler is detached, so one controller completes only once.
            controller.OnComplete -= OnPurchasedBoosterComplete;
            textUpdater.Offset = 0;
            OnPurchasedBoosterCompleteAction();
        }
 
        protected void Unblock()
        {
            GlobalState.Blockade.Remove(this);
        }

       protected virtual void OnPurchasedBoosterCompleteAction()
        {
            Unblock();
        }
    }
}
