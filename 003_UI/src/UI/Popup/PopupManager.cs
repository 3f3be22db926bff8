/*
 * Keeps an ordered queue of popup configs and shows one main popup at a time. It creates each
 * popup object through a factory, where a theme factory overrides the base factory per type.
 * Created objects are remembered so that interrupted popups can be redisplayed, and a shared
 * overlay fades in and out around them. Closing comes back in through PopupClosedEvent:
 * OnPopupClosed drops the config, then shows the closed popup's NextPopup or the queue head, or
 * continues a separate aux queue whose popups show over the main one without the overlay. Both
 * queues write the single currentPopup slot, the hiding flag lets only one hide animation run at a
 * time, and popup blockades hold the queue until PopupsUnblocked re-triggers it.
 */
namespace UI.Popup
{
    using Localization;
    using LiveEvents;
    using Service;
    using Sound;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using UnityEngine.UI;
    using Util;

    public sealed class PopupManager : MonoBehaviour, PopupService, Registry.Blockade, SharedService
    {
        [SerializeField] private float fadeTime;
        [SerializeField] private Color overlayColor;
        [SerializeField] private RectTransform popupParent;
        [SerializeField] private Image popupOverlay;
        [SerializeField] private PopupFactory themeFactory;

        private PopupFactory popupFactory;
        /// <summary>
        /// Main queue. queue[0] is the popup shown or about to be shown, and a config stays here
        /// (and in popups) while hidden by an interrupting popup, until its own close event removes
        /// it.
        /// </summary>
        private List<PopupConfig> queue = new List<PopupConfig>();
        /// <summary>
        /// Aux queue, shown by ShowNext over whatever main popup is on screen; nothing on the aux
        /// path enables the overlay.
        /// </summary>
        private List<PopupConfig> queueAux = new List<PopupConfig>();
        /// <summary>
        /// Snapshot taken by BackupPopup. RestorePopup copies it, so the snapshot survives and a
        /// second restore yields the same list.
        /// </summary>
        private List<PopupConfig> backupQueue = new List<PopupConfig>();
        /// <summary>
        /// Created popup objects keyed by config; an entry means the object exists and can be
        /// redisplayed with Display instead of being rebuilt.
        /// </summary>
        private readonly Dictionary<PopupConfig, Popup> popups = new Dictionary<PopupConfig, Popup>();
        private PopupConfig currentPopup;
        /// <summary>
        /// True between a Hide call and its completion callback, so overlapping hide requests don't
        /// start a second animation.
        /// </summary>
        private bool hiding;

        public List<PopupConfig> Queue
        {
            get { return queue; }
        }

        public Dictionary<PopupConfig, Popup> PopupObjects
        {
            get { return popups; }
        }

        public Popup CurrentPopup
        {
            get
            {
                // Null both when nothing is current and while the current config's object is still
                // being created or is waiting on the connectivity test.
                return currentPopup == null ? null : (popups.ContainsKey(currentPopup) ? popups[currentPopup] : null);
            }
        }

        public bool Showing { get; private set; }
        public Registry.BlockadeType BlockadeType {
            get {
                // Registered with GlobalState.Blockade from EnableOverlay until the overlay fade
                // ends, blocking input for that span.
                return Registry.BlockadeType.Input;
            }
        }

        public void ClearQueue()
        {
            // Destroys every created popup object before the dictionary is cleared; queued configs
            // that have no object are simply dropped.
            foreach (KeyValuePair<PopupConfig, Popup> popup in popups)
            {
                UnityEngine.Object.Destroy(popup.Value.gameObject);
            }

            this.queue.Clear();
            this.popups.Clear();
        }

        public void BackupPopup()
        {
            // Each call removes only the first queued config of its type before the snapshot, so
            // these live-event popups are not restored.
            RemovePopupByType(PopupType.SideContentLiveEvent);
            RemovePopupByType(PopupType.SideContentLangersLiveEvent);
            RemovePopupByType(PopupType.LiveEventMenu);
            this.backupQueue = this.queue.ToList();

            this.queue.Clear();
        }

        public void RestorePopup()
        {
            this.queue = this.backupQueue.ToList();
            // If a popup is still current, nothing new is shown until it closes.
            ShowNextIfNoneVisible();
        }

        public void RemovePopupByType(PopupType type)
        {
            foreach (PopupConfig config in this.queue)
            {
                if (config.Type == type)
                {
                    // Breaking right after Remove stops the foreach before it advances over the
                    // changed list; later configs of the same type stay queued.
                    this.queue.Remove(config);
                    break;
                }
            }
        }

        public void EnqueueIfNotExist(PopupConfig config)
        {
            // Named exist, but true when no queued config has this type; only then is the config
            // enqueued.
            bool exist = this.queue.All(a => a.Type != config.Type);
            if (exist)
            {
                Enqueue(config);
            }
        }

        public void Enqueue(PopupConfig config)
        {
            // Inserted at index 0 unless already queued, then SortOn by Priority decides its final
            // place; the head is shown only if nothing is current.
            AddToFrontOfQueue(config);
            SortQueue();
            ShowNextIfNoneVisible();
        }

        public void EnqueueAux(PopupConfig config)
        {
            AddToFrontOfQueueAux(config);
            SortQueueAux();
            // Shown one frame later via FrameUtil; ShowNext takes currentPopup even while a main
            // popup is showing.
            FrameUtil.OnNextFrame(() => this.ShowNext());
        }

        public void EnqueueInFront(PopupConfig config)
        {
            if (config != null)
            {
                AddToFrontOfQueue(config);
            }

            // Unlike Enqueue, this skips sorting and interrupts. Example: with queue [A] and A
            // shown, EnqueueInFront(B) gives [B, A]. When A's hide completes, B shows, and when B
            // closes, A is redisplayed from popups. With a null config it only hides the current
            // popup and advances.
            HideCurrentPopupIfAny();
        }

        public void EnqueueInFrontIfNotExist(PopupConfig config)
        {
            // Checks by type, not instance; if that type is already queued this is a no-op, and
            // the current popup is not hidden either.
            if (this.queue.Any(a => a.Type == config.Type))
            {
                return;
            }

            if (config != null)
            {
                AddToFrontOfQueue(config);
            }

            HideCurrentPopupIfAny();
        }

        public void SetTheme(string popupFactoryName)
        {
            // Loaded synchronously from a Themes/ asset path; GetFactory uses it only for the
            // types it contains.
            this.themeFactory =
                GlobalState.AssetService.LoadAsset<PopupFactory>("Themes/" + popupFactoryName);
        }

        public void RemoveTheme()
        {
            this.themeFactory = null;
        }

        /// <summary>
        /// Builds what the popup canvas prefab holds: the manager, the parent popups go under and the
        /// overlay behind them.
        /// </summary>
        public static PopupManager Create(Transform parent)
        {
            GameObject root = new GameObject("PopupManager", typeof(RectTransform));
            root.transform.SetParent(parent, false);
            GameObject overlay = new GameObject("Overlay", typeof(RectTransform));
            overlay.transform.SetParent(root.transform, false);
            overlay.SetActive(false);
            GameObject popupParent = new GameObject("Popups", typeof(RectTransform));
            popupParent.transform.SetParent(root.transform, false);

            PopupManager manager = root.AddComponent<PopupManager>();
            manager.popupOverlay = overlay.AddComponent<Image>();
            manager.popupParent = (RectTransform)popupParent.transform;
            manager.overlayColor = new Color(0f, 0f, 0f, 0.7f);
            manager.fadeTime = 0.25f;
            return manager;
        }

        private void Start()
        {
            // popupFactory arrives through a callback and stays null until then.
            PopupFactory.GetFactory(factory => this.popupFactory = factory);

            EventService events = GlobalState.EventService;
            events.Persistent.AddEventHandler<PopupClosedEvent>(OnPopupClosed);
            // Popups held back by a blockade are retried when popups are unblocked.
            events.Persistent.AddEventHandler<Registry.BlockadeEvent.PopupsUnblocked>(ShowNextIfNoneVisible);
            events.Persistent.AddEventHandler<ClearPopupEvent>(ClearQueue);

            GlobalState.Instance.Services.SetInstance<PopupService>(this);
        }

        private Future<GameObject> CreatePopupByType(PopupType type)
        {
            return GetFactory(type).CreateByType(type);
        }

        private PopupDefinition GetDefinitionByType(PopupType type)
        {
            return GetFactory(type).GetDefinitionByType(type);
        }

        private PopupFactory GetFactory(PopupType type)
        {
            PopupFactory factory = this.popupFactory;

            // Example: with a theme set that defines only type X, X comes from the theme and every
            // other type comes from popupFactory.
            if (this.themeFactory != null && this.themeFactory.ContainsKey(type))
            {
                factory = this.themeFactory;
            }

            return factory;
        }

        private void OnPopupClosed(PopupClosedEvent gameEvent)
        {
            Popup popup = gameEvent.Popup;
            PopupConfig config = popup.Config;

            // Close events for a popup that is not current, such as one hidden by an interrupting
            // popup, are logged and ignored.
            if (currentPopup == config)
            {
                currentPopup = null;
                // Removing the config from both collections means its popup is rebuilt if the
                // config is queued again.
                queue.Remove(config);
                popups.Remove(config);

                if (queueAux.Contains(config))
                {
                    queueAux.Remove(config);
                    if (queueAux.Count == 0)
                    {
                        // A main popup that is still on screen becomes current again; otherwise the
                        // main queue is shown from its head.
                        Popup mainPopup;
                        if (queue.Count > 0 && popups.TryGetValue(queue[0], out mainPopup) && mainPopup.gameObject.activeSelf)
                        {
                            currentPopup = queue[0];
                        }
                        else
                        {
                            ShowNextIfNoneVisible();
                        }
                    }
                    else  // If we are here it means that there are more Aux popups to show 
                    {
                        // The closed aux popup's NextPopup, if any, goes to the aux head; since
                        // currentPopup is already null, ShowNext then shows that head.
                        EnqueueInFrontAuxAndClose(popup.NextPopup);
                    }
                }
                else
                {
                    // Shows the closed popup's NextPopup ahead of the rest, or, when it is null,
                    // just the next queued popup, since currentPopup is already null.
                    EnqueueInFront(popup.NextPopup);
                }
            }
            else
            {
                Debug.LogWarningFormat("OnPopupClosed: Popup {0} is not the active popup", gameEvent.Popup.gameObject);
            }
        }

        private void AddToFrontOfQueue(PopupConfig config)
        {
            if (!this.queue.Contains(config))
            {
                // Front insertion; a config that is already queued keeps its position.
                this.queue.Insert(0, config);
            }
        }

        private void SortQueue()
        {
            this.queue.SortOn(element => element.Priority);
        }

        private void SortQueueAux()
        {
            this.queueAux.SortOn(element => element.Priority);
        }

        private void ShowNextIfNoneVisible()
        {
            // Does nothing while a popup is current, or while popups are blocked and items are
            // queued; the PopupsUnblocked handler or the next close calls it again.
            if (currentPopup == null && queue.Count > 0 && !GlobalState.Blockade.IsBlocked(Registry.BlockadeType.Popups))
            {
                currentPopup = queue[0];
                if (!currentPopup.IgnoreOverlay)
                {
                    // IgnoreOverlay configs show without the dim overlay and without adding the
                    // input blockade.
                    EnableOverlay();
                }

                ValidateAndShow(currentPopup);
            }
            else if (queue.Count == 0)
            {
                // An empty main queue fades the overlay and announces that all popups are closed.
                DisableOverlay();
                GlobalState.EventService.Dispatch(new AllPopupsClosedEvent());
            }
        }

        private void AddToFrontOfQueueAux(PopupConfig config)
        {
            if (!this.queueAux.Contains(config))
            {
                this.queueAux.Insert(0, config);
            }
        }

        public void EnqueueInFrontAux(PopupConfig config)
        {
            if (config != null)
            {
                AddToFrontOfQueueAux(config);
            }

            // Unlike EnqueueInFrontAuxAndClose, this shows the aux head immediately without hiding
            // the current popup.
            ShowNext();
        }

        public void EnqueueInFrontAuxAndClose(PopupConfig config)
        {
            if (config != null)
            {
                AddToFrontOfQueueAux(config);
            }

            HideCurrentPopupIfAnyAux();
        }

        private void ShowNext()
        {
            // The main popup on screen stays active underneath; OnPopupClosed checks for that when
            // the aux queue empties.
            if (queueAux.Count > 0 && !GlobalState.Blockade.IsBlocked(Registry.BlockadeType.Popups))
            {
                currentPopup = queueAux[0];
                Popup popup;

                if (popups.TryGetValue(currentPopup, out popup))
                {
                    popup.Display();
                }
                else
                {
                    CreateAndShow(currentPopup);
                }
            }
            else if (queueAux.Count == 0)
            {
                DisableOverlay();
                GlobalState.EventService.Dispatch(new AllPopupsClosedEvent());
            }
        }

        private void ValidateAndShow(PopupConfig config)
        {
            Popup popup;
            if (popups.TryGetValue(config, out popup))
            {
                popup.Display();
            }
            else if (GetDefinitionByType(config.Type).RequiresConnectivity)
            {
                // Runs after the network test, and the queue may have changed in between.
                Action <string> callback = error =>
                {
                    // make sure the current config hasn't changed, since the network delay
                    if (queue.Count > 0 && config == queue[0])
                    {
                        if (!String.IsNullOrEmpty(error))
                        {
                            // On error the queue head is replaced by a no-connection popup, which
                            // is then created instead.
                            currentPopup = queue[0] = new NoConnectionPopupConfig();
                        }

                        CreateAndShow(currentPopup);
                    }
                    else if (currentPopup == config)
                    {
                        // If config is no longer at the head but is still current, the slot is
                        // released so the new head can show.
                        currentPopup = null;
                        ShowNextIfNoneVisible();
                    }
                };

                NetworkUtil.TestConnection(callback);
            }
            else
            {
                CreateAndShow(config);
            }
        }

        private void CreateAndShow(PopupConfig config)
        {
            Future<GameObject> popup = CreatePopupByType(config.Type);
            // The listener is added before the HasValue check, so a Future that already holds a
            // value is handled by notifying at once.
            popup.AddListener(target => InitializeAndShowPopup(config, popup.Value));

            if (popup.HasValue)
            {
                popup.NotifyListeners();
            }
        }

        private void InitializeAndShowPopup(PopupConfig config, GameObject popup)
        {
            PopupDefinition definition = GetDefinitionByType(config.Type);
            // Definition flags are copied into the config before Setup so the popup can read them.
            config.RemoveIntroAnimation = definition.RemoveIntroAnimation;
            config.RemoveOutroAnimation = definition.RemoveOutroAnimation;

            Popup popupComponent = popup.GetComponent<Popup>();
            // Dictionary.Add throws on a repeated config, so this must run only for configs
            // without an object; the callers check popups first.
            popups.Add(config, popupComponent);

            popup.transform.SetParent(popupParent, false);

            popupComponent.Setup(config);
            popupComponent.Display();

            if (definition.DisplaySound != null)
            {
                PlaySoundEvent.Dispatch(definition.DisplaySound);
            }
        }

        private void HideCurrentPopupIfAny()
        {
            Popup popup;
            if (!hiding && currentPopup != null && popups.TryGetValue(currentPopup, out popup))
            {
                hiding = true;
                PopupConfig current = currentPopup;
                // The captured config lets the completion tell whether another popup took the slot
                // during the animation.
                Action<AbstractGoTween> doOnComplete = tween =>
                {
                    // If currentPopup changed during the tween, this completion only ends the hide.
                    if (current == currentPopup)
                    {
                        currentPopup = null;
                        // Deactivated, not destroyed: the config stays in queue and popups, so it
                        // is redisplayed once it is the head again.
                        popup.gameObject.SetActive(false);
                        ShowNextIfNoneVisible();
                    }
                    hiding = false;
                };

                popup.Hide(doOnComplete);
            }
            else
            {
                ShowNextIfNoneVisible();
            }
        }

        private void HideCurrentPopupIfAnyAux()
        {
            Popup popup;
            if (!hiding && currentPopup != null && popups.TryGetValue(currentPopup, out popup))
            {
                hiding = true;
                PopupConfig current = currentPopup;
                Action<AbstractGoTween> doOnComplete = tween =>
                {
                    if (current == currentPopup)
                    {
                        currentPopup = null;
                        popup.gameObject.SetActive(false);
                        // Continues the aux queue rather than the main one.
                        ShowNext();
                    }
                    hiding = false;
                };

                popup.Hide(doOnComplete);
            }
            else
            {
                ShowNext();
            }
        }

        private void EnableOverlay()
        {
            this.Showing = true;
            // Three frames later the FileCachePopup found in the scene, if any, is hidden;
            // FadeOutOverlay shows it again.
            FrameUtil.AfterFrames(3, () => SetPopUpCrmVisible(false));
            GlobalState.Blockade.Add(this);

            // Stops a running fade so it cannot deactivate the overlay or remove the blockade
            // after this re-enable.
            StopAllCoroutines();
            popupOverlay.color = overlayColor;
            popupOverlay.gameObject.SetActive(true);
        }

        private void DisableOverlay()
        {
            StartCoroutine(FadeOutOverlay());
        }

        private IEnumerator FadeOutOverlay()
        {
            float time = 0f;
            Color color = popupOverlay.color;
            while (time < fadeTime)
            {
                time += Time.deltaTime;
                // Each frame moves alpha toward zero by the fraction time/fadeTime of what
                // remains. Example: with fadeTime 0.25 and 0.05 s frames, alpha 0.7 becomes 0.56,
                // then 0.336, 0.134, 0.027, and 0 once the fraction reaches 1.
                color.a = Mathf.Lerp(color.a, 0f, time / fadeTime);
                popupOverlay.color = color;
                yield return null;
            }

            // Showing, the FileCachePopup and the blockade are restored only after the fade
            // completes.
            this.Showing = false;
            SetPopUpCrmVisible(true);

            popupOverlay.gameObject.SetActive(false);
            GlobalState.Blockade.Remove(this);
        }

        private void SetPopUpCrmVisible(bool visible) {
            gs.popup.FileCachePopup fileCachePopup = UnityEngine.Object.FindObjectOfType<gs.popup.FileCachePopup>();

            if (fileCachePopup) {
                if (visible)
                    fileCachePopup.show();
                else
                    fileCachePopup.hide();
            }
        }

        public bool Exists(PopupType type)
        {
            // Searches the main queue only; aux configs are not counted.
            foreach (PopupConfig config in this.queue)
            {
                if (config.Type == type)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
