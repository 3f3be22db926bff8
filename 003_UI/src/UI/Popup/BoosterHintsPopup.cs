/*
 * Points at one booster button with a mask and an arrow placed just above it, and blocks other
 * input until that booster is tapped or a time limit runs out. Setup reads the
 * BoosterHintsPopupConfig, sets the hint text, records two deadlines and registers both the
 * blockade and the tap handler. Start then positions the mask and arrow; on tablets they also
 * follow rotation events. Each frame, Update closes the popup after the maximum time and lifts the
 * blockade after the minimum time. A BoosterTappedEvent removes the blockade and closes the popup
 * at once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DeviceOrientation;
using Util;

namespace UI.Popup
{
    using Localization;
    using Registry;

    // Highlights the pressed booster withn an overlay until the user presses it.
    public class BoosterHintsPopup : Popup, Blockade
    {
        [SerializeField]
        private RectTransform highlightMaskObject;

        [SerializeField]
        private RectTransform arrowObject;

        [SerializeField]
        private LocalizedText popupText;

        private Vector3 portraitPosition;

        private Vector3 landscapePosition;

        private GameObject highlightedGameObject;

        private PopupConfig config;

        /// <summary>
        /// While registered with GlobalState.Blockade, this popup blocks both general input and
        /// popup input.
        /// </summary>
        BlockadeType Blockade.BlockadeType { get { return BlockadeType.Input | BlockadeType.PopupInput; } }

        /// <summary>
        /// World-space amounts added to the button's y position to place the mask and arrow; which
        /// one applies depends on device and orientation.
        /// </summary>
        private const float OFFSET_PORTRAIT = 0.05f;
        private const float OFFSET_LANDSCAPE = 0.1f;
        private const float OFFSET_IPHONE_X = 0.1f;
        private const float OFFSET_GOOGLE_PIXEL = 0.05f;

        public override void Setup(PopupConfig config)
        {
            base.Setup(config);

            this.config = config;
            BoosterHintsPopupConfig castConfig = config as BoosterHintsPopupConfig;
            // The button GameObject the mask and arrow are placed over.
            highlightedGameObject = castConfig.highlightedBooster.Button;
            // The booster's translated name is passed into the booster_hint text as its argument.
            string boosterName = GlobalState.TranslationService.GetTranslationForKey("booster_name_" + castConfig.highlightedBooster.Definition.BoosterName);
            popupText.SetLocalizedText("booster_hint", boosterName);

            //dissable root canvas title
            transform.parent.GetChild(0).gameObject.SetActive(false);

            // Both deadlines are absolute: the current Unix time plus the configured duration.
            // E.g. a current time of 1000 with max 30 and min 5 gives 1030 and 1005.
            maxActiveTime = DateTimeUtil.GetUnixTime() + GlobalState.Instance.Config.boosterHintsConfig.maxPopupActiveTime;
            minActiveTime = DateTimeUtil.GetUnixTime() +  GlobalState.Instance.Config.boosterHintsConfig.minPopupActiveTime;
            // Input stays blocked from here until Update lifts it after the minimum time or a
            // booster tap removes it.
            GlobalState.Blockade.Add(this);
            GlobalState.EventService.AddEventHandler<Booster.BoosterTappedEvent>(OnBoosterToogled);
        }

        void Start()
        {
            // Relies on Setup having stored config, since the cast result is used without a check.
            BoosterHintsPopupConfig castConfig = (config as BoosterHintsPopupConfig);
            highlightedGameObject = castConfig.highlightedBooster.Button;

            //looks like Start() is called first so rotation event is called after first update just to override highlight mask position
            RectTransform highlightedBoosterRectTransform = highlightedGameObject.GetComponent<RectTransform>();
            ScreenOrientation currentOrientation = GlobalState.Instance.GetComponent<DeviceRotationListener>().screenOrientation;
            // Device checks run in order: tablet, Google Pixel, iPhone X family, then the default
            // portrait offset. Only the tablet branch sets landscapePosition and listens for
            // rotation.
            if(DeviceRotationListener.runningOnTablet)
            {
                GlobalState.EventService.AddEventHandler<DeviceRotationEvent>(SetLayoutByOrientation);
                // Runs the layout for the current orientation; its body is deferred to the next
                // frame and then recomputes both positions.
                SetLayoutByOrientation(new DeviceRotationEvent(GlobalState.Instance.GetComponent<DeviceRotationListener>().screenOrientation));
                landscapePosition = new Vector2(highlightedBoosterRectTransform.position.x, highlightedBoosterRectTransform.position.y + OFFSET_LANDSCAPE);

            }
            else if(GPXL.runningOnGooglePixel)
            {
                portraitPosition = new Vector2(highlightedBoosterRectTransform.position.x, highlightedBoosterRectTransform.position.y + OFFSET_GOOGLE_PIXEL);
            }
            else if(iPhoneXAssetHandler.runningOnIphoneXFamily)
            {
                portraitPosition = new Vector2(highlightedBoosterRectTransform.position.x, highlightedBoosterRectTransform.position.y + OFFSET_IPHONE_X);
            }
            else
            {
                // E.g. a button at y 2.0 puts the mask and arrow at y 2.05.
                portraitPosition = new Vector2(highlightedBoosterRectTransform.position.x, highlightedBoosterRectTransform.position.y + OFFSET_PORTRAIT);
            }
            // Mask and arrow share one point: the portrait position in Portrait, and the landscape
            // position in any other orientation.
            highlightMaskObject.position =  (currentOrientation == ScreenOrientation.Portrait) ? portraitPosition : landscapePosition;
            arrowObject.position = (currentOrientation == ScreenOrientation.Portrait) ? portraitPosition : landscapePosition;
            //on left we need to rotate arrow object
            if(currentOrientation == ScreenOrientation.LandscapeLeft)
            {
                Quaternion currentRotation = arrowObject.rotation;
                currentRotation.eulerAngles = new Vector3(0, 0, 90);
                arrowObject.rotation = currentRotation;
            }
        }

        /// <summary>
        /// Rotation handler, registered only on tablets. It uses the plain portrait and landscape
        /// offsets rather than the device-specific ones. It resets the arrow to 0 degrees unless
        /// the new orientation is LandscapeLeft, where it turns 90 degrees about z.
        /// </summary>
        private void SetLayoutByOrientation(DeviceRotationEvent rotationEvent)
        {
            // Deferred one frame, so the button position is read on the frame after the event
            // rather than during it.
            Util.FrameUtil.OnNextFrame(() => {
                BoosterHintsPopupConfig castConfig = (config as BoosterHintsPopupConfig);
                highlightedGameObject = castConfig.highlightedBooster.Button;
                RectTransform highlightedBoosterRectTransform = highlightedGameObject.GetComponent<RectTransform>();
                portraitPosition = new Vector2(highlightedBoosterRectTransform.position.x, highlightedBoosterRectTransform.position.y + OFFSET_PORTRAIT);
                landscapePosition = new Vector2(highlightedBoosterRectTransform.position.x, highlightedBoosterRectTransform.position.y + OFFSET_LANDSCAPE);

                highlightMaskObject.position = (rotationEvent.orientation == ScreenOrientation.Portrait) ? portraitPosition : landscapePosition;
                arrowObject.position = (rotationEvent.orientation == ScreenOrientation.Portrait) ? portraitPosition : landscapePosition;
                Quaternion currentRotation = arrowObject.rotation;
                if(rotationEvent.orientation == ScreenOrientation.LandscapeLeft)
                {
                    currentRotation.eulerAngles = new Vector3(0, 0, 90);
                } 
                else
                {
                    currentRotation.eulerAngles = new Vector3(0, 0, 0);
                }
                arrowObject.rotation = currentRotation;
            });
        }

        /// <summary>
        /// Absolute deadline; once it has passed, Update closes the popup without waiting for the
        /// close animation.
        /// </summary>
        private long maxActiveTime;
        
        /// <summary>
        /// Absolute deadline; once it has passed, Update lifts this popup's input blockade while
        /// popup input is still blocked.
        /// </summary>
        private long minActiveTime;

        void Update()
        {
            if(!CheckActiveTime(maxActiveTime))
            {
                CloseIgnoringAnimator();
            }
            if(!CheckActiveTime(minActiveTime))
            {
                // Removal happens only while popup input is still reported as blocked.
                if(GlobalState.Blockade.IsBlocked(BlockadeType.PopupInput))
                {
                    GlobalState.Blockade.Remove(this);
                }
            }
        }

        public bool CheckActiveTime(long time)
        {
            // Inclusive: the popup still counts as active when the current time equals the
            // deadline.
            return DateTimeUtil.GetUnixTime() <= time;
        }

        private void OnBoosterToogled(GameEvent gameEvent)
        {
            // The blockade is removed first, so the popup closes without its own blockade in
            // place. Unregistering stops further taps from reaching it.
            GlobalState.Blockade.Remove(this);
            GlobalState.EventService.RemoveEventHandler<Booster.BoosterTappedEvent>(OnBoosterToogled);
            CloseIgnoringBlockade();
        }

        private void OnDestroy()
        {
            // Unregisters both handlers whichever were added; the rotation handler is only added
            // on tablets.
            GlobalState.EventService.RemoveEventHandler<Booster.BoosterTappedEvent>(OnBoosterToogled);
            GlobalState.EventService.RemoveEventHandler<DeviceRotationEvent>(SetLayoutByOrientation);
        }
    }
}
