using System;
using System.Collections.Generic;
using Analytics.Events;
using Registry;
using UnityEngine;

namespace UI.Popup
{
    /// <summary>
    /// Base of every popup. PopupManager creates it, calls Setup then Display; a close hides it and,
    /// once hidden, runs the config's affirmative or close actions, raises PopupClosedEvent (the
    /// manager then shows NextPopup or the next queued popup) and destroys the object.
    /// </summary>
    public class Popup : MonoBehaviour, Blockade
    {
        public const string AFFIRMATIVE_CLICK = "affirmative";
        public const string CLOSE_CLICK = "close";
        public const string START_OUTRO = "StartOutro";

        protected Animator animator;
        protected PopupConfig genericConfig;
        protected string taskID;
        protected bool affirmativeClick;

        private bool closed;

        public PopupConfig Config
        {
            get { return this.genericConfig; }
        }

        /// <summary>
        /// Starts as the config's Next; a popup may change it before closing.
        /// </summary>
        public PopupConfig NextPopup { get; set; }

        /// <summary>
        /// A popup that adds itself as a blockade (e.g. during a purchase) blocks popup input.
        /// </summary>
        public virtual BlockadeType BlockadeType
        {
            get { return BlockadeType.PopupInput; }
        }

        public virtual void Setup(PopupConfig config)
        {
            this.genericConfig = config;
            this.NextPopup = config.Next;
            this.animator = GetComponent<Animator>();
        }

        public virtual void Display()
        {
            gameObject.SetActive(true);
            if (this.animator != null)
            {
                this.animator.SetBool(START_OUTRO, false);
            }

            // The device back button closes the popup on display, unless its config ignores the key.
            if (this.genericConfig == null || !this.genericConfig.IgnoreBackKey)
            {
                GlobalState.EventService.AddEventHandler<Android.AndroidBackButtonEvent>(Close);
            }
            GlobalState.EventService.Dispatch(new PopupDisplayedEvent(this));
        }

        /// <summary>
        /// The close button: ignored while popup input is blocked.
        /// </summary>
        public virtual void Close()
        {
            if (GlobalState.Blockade.PopupInputBlocked)
            {
                return;
            }

            SendClickAnalytics(CLOSE_CLICK);
            CloseIgnoringBlockade();
        }

        public virtual void Affirmative()
        {
            if (GlobalState.Blockade.PopupInputBlocked)
            {
                return;
            }

            SendClickAnalytics(AFFIRMATIVE_CLICK);
            this.affirmativeClick = true;
            Hide(OnCloseTweenComplete);
        }

        public void CloseIgnoringBlockade()
        {
            this.affirmativeClick = false;
            Hide(OnCloseTweenComplete);
        }

        public void CloseIgnoringAnimator()
        {
            this.affirmativeClick = false;
            Hide(OnCloseTweenComplete, true);
        }

        public void AffirmativeIgnoringAnimator()
        {
            this.affirmativeClick = true;
            Hide(OnCloseTweenComplete, true);
        }

        /// <summary>
        /// Closes without running the config's close actions.
        /// </summary>
        public void CloseWithNoCallbacks()
        {
            this.affirmativeClick = false;
            if (this.genericConfig != null)
            {
                this.genericConfig.closeActions.Clear();
            }

            Hide(OnCloseTweenComplete);
        }

        /// <summary>
        /// Starts the outro (the animator's START_OUTRO flag) unless told to skip it, then calls
        /// callback once hidden. No outro is played here, so callback runs at once.
        /// </summary>
        public virtual void Hide(Action<AbstractGoTween> callback, bool ignoreAnimator = false)
        {
            if (!ignoreAnimator && this.animator != null && !(this.genericConfig != null && this.genericConfig.RemoveOutroAnimation))
            {
                this.animator.SetBool(START_OUTRO, true);
            }

            if (callback != null)
            {
                callback(null);
            }
        }

        /// <summary>
        /// Runs the actions of the way the popup was left, tells the manager and goes away. Runs once.
        /// </summary>
        public void OnCloseTweenComplete(AbstractGoTween tween)
        {
            if (this.closed)
            {
                return;
            }

            this.closed = true;
            GlobalState.EventService.RemoveEventHandler<Android.AndroidBackButtonEvent>(Close);
            if (this.genericConfig != null)
            {
                List<Action> actions = this.affirmativeClick ? this.genericConfig.affirmativeActions : this.genericConfig.closeActions;
                foreach (Action action in actions.ToArray())
                {
                    action();
                }
            }

            GlobalState.EventService.Dispatch(new PopupClosedEvent(this));
            Destroy(gameObject);
        }

        /// <summary>
        /// Lets the player use the popup once its intro has played.
        /// </summary>
        public void UnblockInput()
        {
            GlobalState.Blockade.Remove(this);
        }

        /// <summary>
        /// Popups with theme art turn it off here.
        /// </summary>
        public virtual void DisableThemes()
        {
        }

        public void SendClickAnalytics(string click)
        {
            string popupName = this.genericConfig != null ? this.genericConfig.Type.ToString() : name;
            GlobalState.EventService.Dispatch(new AppPopupClickedEvent(popupName, click, this.taskID));
        }

        protected void AddAction(ref List<Action> actions, Action action)
        {
            if (actions == null)
            {
                actions = new List<Action>();
            }

            actions.Add(action);
        }

        protected virtual void OnDestroy()
        {
        }
    }
}
