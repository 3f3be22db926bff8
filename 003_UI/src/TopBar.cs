/*
 * Runs the lives-and-coins bar and hides or shows it through the Animator's hideTop bool as popups
 * appear and close. It re-anchors itself and its lives and coin panels when the screen rotates.
 * When the bar sits inside a popup, it subscribes in Awake and shows only while that popup is
 * displayed. When it has no popup parent, it subscribes in Start, shows at once, hides whenever
 * any popup is displayed and comes back on AllPopupsClosedEvent. PlayOutro hides the bar and calls
 * back once the Animator reports a state change for this object.
 */
using Animation;
using Localization;
using System;
using UnityEngine;
using Util;
using Text = UnityEngine.UI.Text;

public class TopBar : MonoBehaviour
{
  /// <summary>
  /// Animator parameter names: hideTop is a bool and the other four are triggers.
  /// </summary>
  private const string ANIMATOR_HIDE_TOP = "hideTop";
  private const string ANIMATOR_HEART_REFILL = "HeartRefill";
  private const string ANIMATOR_COIN_SPEND = "CoinSpend";
  private const string ANIMATOR_COIN_RECEIVE = "CoinReceive";
  private const string ANIMATOR_COIN_PURCHASE = "CoinPurchase";

  /// <summary>
  /// Anchored positions for the lives and coin panels in each orientation; SetLayoutByOrientation
  /// applies them only when the matching transform is assigned.
  /// </summary>
  [SerializeField]
  private RectTransform livesTransform;
  [SerializeField]
  private Vector2 livesPortraitPosition;
  [SerializeField]
  private Vector2 livesLandscapePosition;
  [SerializeField]
  private RectTransform coinsTransform;
  [SerializeField]
  private Vector2 coinsPortraitPosition;
  [SerializeField]
  private Vector2 coinsLandscapePosition;
  /// <summary>
  /// When set, the three coin methods return without firing any trigger; the heart refill still
  /// animates.
  /// </summary>
  [SerializeField]
  private bool disableCoinsAnimation;

  public event Action OnIntroComplete;
  public event Action OnIntroStarted;
  public event Action OnCoinsSpent;

  private Animator animator;
  private UI.Popup.Popup popupParent;
  private RectTransform rectTransform;
  /// <summary>
  /// Callback held by PlayOutro until FinishAnimations sees the Animator state change for this
  /// object.
  /// </summary>
  private Action<AbstractGoTween> savedCallback;

  /// <summary>
  /// Drops any AnimatorChangeStateEvent subscription of itself first. It then clears pending heart
  /// and coin triggers, so animations queued while the bar was hidden don't play when it reappears.
  /// </summary>
  public void ShowTopBar()
  {
    GlobalState.EventService.RemoveEventHandler<AnimatorChangeStateEvent>(ShowTopBar);
    if(animator != null)
    {
      animator.ResetTrigger(ANIMATOR_HEART_REFILL);
      animator.ResetTrigger(ANIMATOR_COIN_SPEND);
      animator.ResetTrigger(ANIMATOR_COIN_RECEIVE);
      animator.ResetTrigger(ANIMATOR_COIN_PURCHASE);
      animator.SetBool(ANIMATOR_HIDE_TOP, false);
    }
  }

  /// <summary>
  /// With no Animator there is nothing to wait for, so the callback runs at once with null.
  /// </summary>
  public void PlayOutro(Action<AbstractGoTween> callback)
  {
    if (animator != null)
    {
      animator.SetBool(ANIMATOR_HIDE_TOP, true);
      GlobalState.EventService.AddEventHandler<AnimatorChangeStateEvent>(FinishAnimations);
      savedCallback = callback;
    }
    else
    {
      callback(null);
    }
  }

  public void HeartRefilled()
  {
    animator.SetTrigger(ANIMATOR_HEART_REFILL);
  }

  public void CoinsSpent()
  {
    if (disableCoinsAnimation)
    {
      return;
    }
    animator.SetTrigger(ANIMATOR_COIN_SPEND);
  }

  public void CoinsReceived()
  {
    if (disableCoinsAnimation)
    {
      return;
    }
    animator.SetTrigger(ANIMATOR_COIN_RECEIVE);
  }

  public void CoinsPurchased()
  {
    if (disableCoinsAnimation)
    {
      return;
    }
    animator.SetTrigger(ANIMATOR_COIN_PURCHASE);
  }

  public void IntroComplete()
  {
    if (OnIntroComplete != null)
    {
      OnIntroComplete();
    }
  }

  public void IntroStarted()
  {
    if (OnIntroStarted != null)
    {
      OnIntroStarted();
    }
  }

  public void CoinSpendComplete()
  {
    if (OnCoinsSpent != null)
    {
      OnCoinsSpent();
    }
  }

  /// <summary>
  /// The event is global, so state changes from other objects are ignored. The handler unsubscribes
  /// on the first match, so the saved callback runs once per PlayOutro.
  /// </summary>
  private void FinishAnimations(AnimatorChangeStateEvent gameEvent)
  {
    if (gameEvent.gameObject == gameObject)
    {
      GlobalState.EventService.RemoveEventHandler<AnimatorChangeStateEvent>(FinishAnimations);
      if (savedCallback != null)
      {
        savedCallback(null);
      }
    }
  }

  /// <summary>
  /// Awake runs before OnEnable, so rectTransform is set before the first SetLayoutByOrientation
  /// call. The bar takes its parent popup's layer so it renders with that popup.
  /// </summary>
  private void Awake()
  {
    animator = GetComponent<Animator>();
    rectTransform = GetComponent<RectTransform>();
    popupParent = GetComponentInParent<UI.Popup.Popup>();
    if (popupParent != null)
    {
      GlobalState.EventService.AddEventHandler<PopupDisplayedEvent>(CheckPopup);
      GlobalState.EventService.AddEventHandler<CoinSpendEvent>(CoinsSpent);
      GlobalState.EventService.AddEventHandler<DeviceOrientation.DeviceRotationEvent>(SetLayoutByOrientation);
      GlobalState.EventService.AddEventHandler<ReceiveCoinsEvent>(CoinsReceived);
      gameObject.SetLayer(popupParent.gameObject.layer);
    }
  }
  /// <summary>
  /// A bar with no popup parent subscribes here instead of in Awake, and also listens for
  /// AllPopupsClosedEvent to reappear.
  /// </summary>
  private void Start()
  {
    if (popupParent == null)
    {
      ShowTopBar();
      GlobalState.EventService.AddEventHandler<AllPopupsClosedEvent>(ShowTopBar);
      GlobalState.EventService.AddEventHandler<PopupDisplayedEvent>(CheckPopup);
      GlobalState.EventService.AddEventHandler<CoinSpendEvent>(CoinsSpent);
      GlobalState.EventService.AddEventHandler<DeviceOrientation.DeviceRotationEvent>(SetLayoutByOrientation);
      GlobalState.EventService.AddEventHandler<ReceiveCoinsEvent>(CoinsReceived);
    }
  }

  /// <summary>
  /// Applies the orientation stored on the GlobalState's rotation listener, so a bar enabled after
  /// a rotation still matches the screen.
  /// </summary>
  private void OnEnable()
  {
    SetLayoutByOrientation(new DeviceOrientation.DeviceRotationEvent(SingletonBehaviour<GlobalState>.Instance.GetComponent<DeviceOrientation.DeviceRotationListener>().screenOrientation));
  }

  /// <summary>
  /// For a bar with no popup parent, popupParent is null, so any displayed popup hides it.
  /// </summary>
  private void CheckPopup(PopupDisplayedEvent popupEvent)
  {
    if (popupEvent.Popup == popupParent)
    {
      ShowTopBar();
    } else if (animator != null)
    {
    animator.SetBool(ANIMATOR_HIDE_TOP, true);
    }
  }

  /// <summary>
  /// Only exact Portrait counts as portrait, with the bar anchored at top-centre (0.5, 1). Every
  /// other orientation anchors it top-left (0, 1). Min and max are equal, so the bar keeps its
  /// size.
  /// </summary>
  private void SetLayoutByOrientation(DeviceOrientation.DeviceRotationEvent rotationEvent)
  {
    if (rotationEvent.orientation == ScreenOrientation.Portrait)
    {
      rectTransform.anchorMax = rectTransform.anchorMin = new Vector2(.5f, 1);
      if (coinsTransform != null)
      {
        coinsTransform.anchoredPosition = coinsPortraitPosition;
      }
      if (livesTransform != null)
      {
        livesTransform.anchoredPosition = livesPortraitPosition;
      }
    } else
    {
      rectTransform.anchorMax = rectTransform.anchorMin = new Vector2(0, 1);
      if (coinsTransform != null)
      {
        coinsTransform.anchoredPosition = coinsLandscapePosition;
      }
      if (livesTransform != null)
      {
        livesTransform.anchoredPosition = livesLandscapePosition;
      }
    }
  }

  /// <summary>
  /// Removes every subscription either Awake or Start could have added, whichever path ran.
  /// </summary>
  private void OnDestroy()
  {
    GlobalState.EventService.RemoveEventHandler<AllPopupsClosedEvent>(ShowTopBar);
    GlobalState.EventService.RemoveEventHandler<PopupDisplayedEvent>(CheckPopup);
    GlobalState.EventService.RemoveEventHandler<AnimatorChangeStateEvent>(ShowTopBar);
    GlobalState.EventService.RemoveEventHandler<AnimatorChangeStateEvent>(FinishAnimations);
    GlobalState.EventService.RemoveEventHandler<CoinSpendEvent>(CoinsSpent);
    GlobalState.EventService.RemoveEventHandler<DeviceOrientation.DeviceRotationEvent>(SetLayoutByOrientation);
    GlobalState.EventService.RemoveEventHandler<ReceiveCoinsEvent>(CoinsReceived);
  }
}
