/*
 * Shows the power-up purchase popup for one bubble color. Setup picks the color's asset name and
 * backlight color, then loads the localized texts, sprites and particle material for it.
 * BuyPowerFill has two outcomes. With enough coins it spends them, logs the purchase and waits for
 * the top bar's coin animation before confirming and running the config's affirmative actions.
 * Otherwise it opens the store in front of the popup queue. The top bar Future is fetched once and
 * reused, and the purchase and close buttons are locked while either flow runs.
 */
using Analytics.Events;
using DeviceOrientation;
using Service;
using Spine.Unity;
using System;
using System.Collections.Generic;
using UI.Map;
using UI.Popup;
using UI.Popup.Help.Animation;
using UnityEngine;
using UnityEngine.UI;
using Util;

namespace UI.Popup
{
	public class FillPowerPopup : Popup 
	{
		private const string TRANSLATION_KEY = "popup_pu_";
		private const string TRANSLATION_KEY_TITLE = "_title";
		private const string TRANSLATION_KEY_BODY = "_desc";
		private const string TRANSLATION_KEY_FOOTER = "_tip";

		private const string TOP_ICON_KEY = "_powerup";
		private const string TOP_PARTICLE_KEY = "particle_";
		private const string MIDDLE_ICON_KEY = "_active";

        /// ******************************
        /// MEMBER VARIABLES
        /// ******************************
        #region Member Variables

        [SerializeField] private List<string>	assetNameKeys = new List<string>(6);
		[SerializeField] private List<Color>	characterColors = new List<Color>(6);
		/// ** REFERENCES **

		[SerializeField] private Localization.LocalizedText titleText;
		[SerializeField] private Localization.LocalizedText descriptionText;
		[SerializeField] private Text buyCostText;
		[SerializeField] private Localization.LocalizedText bottomText;

		[SerializeField] private Image topImage;
		[SerializeField] private Image middleImage;
		[SerializeField] private Image backlightImage;

		[SerializeField] private ParticleSystem		headerParticle;

		[SerializeField] private Button purchaseButton;
		[SerializeField] private Button closeButton;

		private FillPowerPopupConfig specificConfig;
		private Future<TopBar>	topBar;
		/// ** DATA **
		private bool			buttonActionsRegistered;

        #endregion // Member Vars

        /// ******************************
        /// PUBLIC
        /// ******************************
        #region Public

		public override void Setup(PopupConfig genericConfig)
		{
			base.Setup(genericConfig);

			specificConfig = genericConfig as FillPowerPopupConfig;

			// The color enum value becomes a list index through a base-2 log, so a value of 8
			// gives index 3 and selects assetNameKeys[3] and characterColors[3]; both lists need
			// an entry at every index reached this way.
			int 	colorIndex = (int) Mathf.Log((int)specificConfig.color, 2);
			string	assetName = assetNameKeys[colorIndex];
			string	cost = specificConfig.cost.ToString();

			// Keys follow popup_pu_<asset>_title, _desc and _tip, and the description also
			// receives the cost as a format argument.
			titleText.SetLocalizedText(TRANSLATION_KEY+ assetName + TRANSLATION_KEY_TITLE);
			descriptionText.SetLocalizedText(TRANSLATION_KEY + assetName + TRANSLATION_KEY_BODY, cost);
			bottomText.SetLocalizedText(TRANSLATION_KEY + assetName + TRANSLATION_KEY_FOOTER);

			buyCostText.text = cost;

			topImage.sprite = GlobalState.AssetService.LoadAsset<Sprite>(assetName + TOP_ICON_KEY);

			backlightImage.color = characterColors[colorIndex];

			middleImage.sprite = GlobalState.AssetService.LoadAsset<Sprite>(assetName + MIDDLE_ICON_KEY);

			headerParticle.GetComponent<ParticleSystemRenderer>().sharedMaterial 
				= GlobalState.AssetService.LoadAsset<Material>(TOP_PARTICLE_KEY + assetName);

			// Kept across Setup calls so the top bar instance is looked up only once per popup.
			topBar = topBar ?? PopupHelper.GetTopBarInstance( gameObject, false );
			// In the tutorial flow the close button is hidden, leaving purchase as the way
			// forward.
			closeButton.gameObject.SetActive(!specificConfig.fromTutorial);

			// After 0.3 seconds the top bar's buy button is hidden in the tutorial flow; the
			// Future may still hold no value by then, and the null checks skip that case.
			FrameUtil.AfterDelay(.3f, ()=>
			{
				if(topBar != null)
				{
					if(specificConfig.fromTutorial)
					{
						if(topBar.Value != null)
						{
							topBar.Value.transform.Find("CoinDisplay").Find("Buy Button").gameObject.SetActive(false);
						}
					}
				}
			});
		}

		/// <summary>
		/// Editor context-menu helper that logs every title, description and footer key built from
		/// assetNameKeys, so the keys Setup will request can be checked.
		/// </summary>
		[ContextMenu("DebugNames")]
		public void DebugNames()
		{
			string dump = string.Empty;

			dump += "Tittle\n";
			for(var i = 0; i < assetNameKeys.Count; i++)
			{
				dump += TRANSLATION_KEY + assetNameKeys[i] + "_title\n";
			}
			dump += "Body:\n";
			for(var i = 0; i < assetNameKeys.Count; i++)
			{
				dump += TRANSLATION_KEY + assetNameKeys[i] + "_desc\n";
			}
			dump += "Footer\n";
			for(var i = 0; i < assetNameKeys.Count; i++)
			{
				dump += TRANSLATION_KEY + assetNameKeys[i] + "_tip\n";
			}

			UnityEngine.Debug.Log(dump);
		}

		/// <summary>
		/// Opens the default store ahead of other queued popups at high priority.
		/// </summary>
		public void DisplayStore()
        {
			PopupService service = GlobalState.PopupService;
			GenericPopupConfig config = new GenericPopupConfig();
			config.Type = PopupType.DefaultStore;
			config.Priority = PopupPriority.High;
			service.EnqueueInFront(config);
		}

		public void BuyPowerFill()
		{
			// Taps are ignored while popup input is blocked.
			if(!GlobalState.Blockade.PopupInputBlocked)
			{
				State.Purchasables			purchasables 	= GlobalState.User.purchasables;
				
				// The balance is enough when it is at least the cost.
				if(purchasables.coins.quantity.CompareTo(specificConfig.cost) >= 0)
				{
					// Buttons are locked before the coins are deducted, so a second tap cannot
					// start another purchase while the coin animation plays.
					DisableButtons();

					purchasables.coins.quantity -= specificConfig.cost;
					string		color = specificConfig.color.ToString().ToLower();
					// The logged item name is built from the lower-cased color, as
					// coins_<color>_power, with the cost and a quantity of one.
					GlobalState.EventService.Dispatch<GameItemBuyEvent>(
						new GameItemBuyEvent(
							string.Format( string.Format("coins_{0}_power", color)), "coins",
							specificConfig.cost, 1, GameItemBuyEvent.NO_LEVEL_INCLUDED));

					// The completion handler is attached before CoinSpendEvent goes out, so it is
					// in place when the top bar reports the spend.
					topBar.Value.OnCoinsSpent += OnCoinAnimationComplete;
					GlobalState.EventService.Dispatch( new CoinSpendEvent() );
				}
				else
				{
					// Intro handlers are attached once per popup, so repeated taps while short of
					// coins do not stack subscriptions; they lock the buttons while the top bar
					// intro plays and unlock them afterwards.
					if(!buttonActionsRegistered)
					{
						buttonActionsRegistered = true;
						topBar.Value.OnIntroStarted += 	DisableButtons;
						topBar.Value.OnIntroComplete += EnableButtons;
					}

					DisplayStore();
				}
			}
		}

        #endregion // Public

        /// ******************************
        /// PRIVATE
        /// ******************************
        #region Private

        private void EnableButtons()
        {
			purchaseButton.interactable = true;
			closeButton.interactable = true;
		}

		private void DisableButtons()
        {
			purchaseButton.interactable = false;
			closeButton.interactable = false;
		}

		private void OnCoinAnimationComplete()
		{
			// Unsubscribing first makes this run once per purchase; it then confirms, runs each
			// queued affirmative action and clears the list so none runs twice.
			topBar.Value.OnCoinsSpent -= OnCoinAnimationComplete;

			Affirmative();
			foreach(System.Action action in genericConfig.affirmativeActions)
			{
				action();
			}
			genericConfig.affirmativeActions.Clear();
		}

		#endregion // Private
	}
}
