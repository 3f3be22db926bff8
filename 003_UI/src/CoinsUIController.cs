using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Util;
using Sound;
/// <summary>
/// Subscribes to coin changes and act accordingly in the UI
/// </summary>
public class CoinsUIController : MonoBehaviour
{
    private const string ANIMATION_COIN_PURCHASE_AMOUNT = "CoinPurchaseAmount";
    [SerializeField] private TextFieldAnimator textFieldAnimator;
    [SerializeField] private UnityEvent onCoinsSpent;
    [SerializeField] private UnityEvent onCoinsReceived;
    [SerializeField] private UnityEvent onCoinsPurchased;

    State.Coins CoinsState
    {
        get { return GlobalState.User.purchasables.coins; }
    }

    /// <summary>
    /// The first SetTargetNumber shows the quantity without animating, because the animator starts
    /// at -1.
    /// </summary>
    void Start()
    {
        GlobalState.EventService.AddEventHandler<ReceiveCoinsEvent>(OnReceiveCoins);
        CoinsState.AddListener(UpdateValue);
        textFieldAnimator.SetTargetNumber(CoinsState.quantity);
    }

    void UpdateValue(Observable target)
    {
        if (target != null)
        {
            // Returns true on any change, not only increases. The comparison below picks out
            // decreases.
            bool coinAmountWillIncrease = textFieldAnimator.SetTargetNumber(CoinsState.quantity);
            if (coinAmountWillIncrease && textFieldAnimator.TargetNumber < textFieldAnimator.PreviousNumber)
            {
                onCoinsSpent.Invoke();
            }
        }
    }

    /// <summary>
    /// In some cases, we don't wait the animation to finish, so on the next frame
    /// the coin amount is set to the end state. Basically skipping the animation.
    /// </summary>
    public void SetCoinsValueToEndState()
    {
        // Runs a frame later and writes the text directly, using "N0" instead of the animator's
        // format.
        Util.FrameUtil.OnNextFrame(() =>
        {
            print($"COINS AMOUNT: {GlobalState.User.purchasables.coins.quantity}");
            textFieldAnimator.textField.text = string.Format("{0:N0}", GlobalState.User.purchasables.coins.quantity);
        });
    }

    private void OnReceiveCoins(ReceiveCoinsEvent gameEvent)
    {
        UnityEvent eventToInvoke = 
            (gameEvent.source == ReceiveCoinsEvent.Source.Purchase)
                ? onCoinsPurchased
                : onCoinsReceived;
            
        eventToInvoke.Invoke();
    }

    void OnDestroy()
    {
        GlobalState.EventService.RemoveEventHandler<ReceiveCoinsEvent>(OnReceiveCoins);
        // Must match the subscriptions made in Start so that no handler outlives this component.
        CoinsState.RemoveListener(UpdateValue);
    }
}
