/*
 * Shows the coin balance and raises inspector UnityEvents. onCoinsSpent fires when an observed
 * update lowers the quantity. onCoinsPurchased or onCoinsReceived fires on a ReceiveCoinsEvent,
 * chosen by the event's source. SetTarget records the quantity at attach time, so the first update
 * compares against the real balance and not zero.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Updates the coins text when coins change.
/// </summary>
public class CoinsTextUpdater : UserStateUITextUpdater
{
    [SerializeField] private UnityEvent onCoinsSpent;
    [SerializeField] private UnityEvent onCoinsReceived;
    [SerializeField] private UnityEvent onCoinsPurchased;
    private long previousQuantity;
    protected override State.StateHandler StateHandler
    {
        get { return GlobalState.User.purchasables.coins; }
    }

    protected override void Start()
    {
        base.Start();
        GlobalState.EventService.AddEventHandler<ReceiveCoinsEvent>(OnReceiveCoins);
    }

    protected override void SetTarget()
    {
        // This also runs when a user-state swap finishes, re-seeding previousQuantity from the
        // newly attached coins state.
        base.SetTarget();
        if(Target != null)
        {
            previousQuantity = ((State.Coins) Target).quantity; 
        }
    }

    protected override void UpdateText(Observable target)
    {
        if(target != null)
        {
            State.Coins coins = (State.Coins) target;
            long currentQuantity = coins.quantity;
            // Only a decrease fires an event here; rises are reported through the
            // ReceiveCoinsEvent handler instead.
            if (currentQuantity < previousQuantity)
            {
                onCoinsSpent.Invoke();
            }
            previousQuantity = currentQuantity;
        }

        // The label is redrawn by the base after the comparison, whatever the quantity did.
        base.UpdateText(target);
    }

    private void OnReceiveCoins(ReceiveCoinsEvent gameEvent)
    {
        UnityEvent eventToInvoke = 
            (gameEvent.source == ReceiveCoinsEvent.Source.Purchase)
                ? onCoinsPurchased
                : onCoinsReceived;
            
        eventToInvoke.Invoke();
    }

    protected override void OnDestroy() 
    {
        GlobalState.EventService.RemoveEventHandler<ReceiveCoinsEvent>(OnReceiveCoins);
    }
}
