/*
 * Animates the coin label, counting one coin per step after a coin receive or spend event. Start
 * shows the current balance and subscribes to both events. Each handler unsubscribes itself, so
 * only the first receive and the first spend event in this component's life start an animation. A
 * handler sets a starting value offset by powerUpCost from the balance, a direction and a due
 * time. FixedUpdate then moves the shown value one coin every 0.08 seconds of fixed time until its
 * bound is reached.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Updates the coins text to animate when adding/removing coinsupdates matching user state coins.
/// </summary>
public class CoinsTextIncrementAnimator : MonoBehaviour
{
    [SerializeField]
    private Text coinsText;

    private long coinsUpdate;
    private bool activate;
    private bool increment;
    private float timeToGo;

    void Start()
    {
        coinsText.text = GlobalState.User.purchasables.coins.quantity.ToString();
        GlobalState.EventService.AddEventHandler<ReceiveCoinsEvent>(setIncrement);
        GlobalState.EventService.AddEventHandler<CoinSpendEvent>(setDecrement);
    }

    private void setDecrement()
    {
        // Removing itself here makes this handler run at most once.
        GlobalState.EventService.RemoveEventHandler<CoinSpendEvent>(setDecrement);
        //Since Im calling the update text after the power up is spent i have to add powerUpCost to match the increments in the effect.
        coinsUpdate = GlobalState.User.purchasables.coins.quantity + Util.SingletonBehaviour<GlobalState>.Instance.Config.purchasables.powerUpCost;
        activate = true;
        increment = false;
        // The first step is due 0.08 seconds of fixed time after the event.
        timeToGo = Time.fixedTime + .08f;
    }

    private void setIncrement()
    {
        GlobalState.EventService.RemoveEventHandler<ReceiveCoinsEvent>(setIncrement);
        // The count starts powerUpCost below the balance. With a balance of 500 and a cost of 50,
        // it starts at 450 and climbs while the counter is under 500.
        coinsUpdate = GlobalState.User.purchasables.coins.quantity - Util.SingletonBehaviour<GlobalState>.Instance.Config.purchasables.powerUpCost;
        activate = true;
        increment = true;
        timeToGo = Time.fixedTime + .08f;
    }

    private void incrementEffect()
    {
        if (coinsUpdate < GlobalState.User.purchasables.coins.quantity)
        {
            coinsText.text = coinsUpdate.ToString();
            coinsUpdate++;
        }
        else
        {
            activate = false;
        }
    }

    private void decrementEffect()
    {
        if (coinsUpdate > (GlobalState.User.purchasables.coins.quantity - Util.SingletonBehaviour<GlobalState>.Instance.Config.purchasables.powerUpCost))
        {
            coinsText.text = coinsUpdate.ToString();
            coinsUpdate--;
        }
        else
        {
            activate = false;
        }
    }

    void FixedUpdate()
    {
        if (activate && Time.fixedTime >= timeToGo)
        {
            if (increment)
            {
                incrementEffect();
            }
            else
            {
                decrementEffect();
            }
            // Each step schedules the next one 0.08 seconds later, which sets the counting speed.
            timeToGo = Time.fixedTime + .08f;
        }
    }

    private void OnDestroy()
    {
        // Removing the handlers here covers events that never fired, because the handlers are
        // otherwise removed only when they run.
        GlobalState.EventService.RemoveEventHandler<ReceiveCoinsEvent>(setIncrement);
        GlobalState.EventService.RemoveEventHandler<CoinSpendEvent>(setDecrement);
    }
}
