/*
 * Shows how many of one booster kind the player owns, the kind being the key in fields[0], and
 * switches between a count display and a buy button. The boosters state handler comes from the
 * UserStateUITextUpdater base.
 */
using Util;
using UnityEngine;
/// <summary>
/// Updates a UI.Text component so that it shows the number of a particular
/// type of booster the player owns.
/// </summary>
public class BoostersTextUpdater : UserStateUITextUpdater
{
    [SerializeField] private GameObject buyButton;
    [SerializeField] private GameObject boosterCountDisplay;
    private int offset = 0;
    public int Offset
    {
        get {return offset;}
        set
        {
            // Setting Offset redraws right away through Refresh, so the shown count follows the
            // new offset.
            offset = value;
            Refresh();
        }
    }
    protected override State.StateHandler StateHandler
    {
        get { return GlobalState.User.purchasables.boosters; }
    }

    protected override void UpdateText(Observable target)
    {
        if(text != null && target != null)
        {
            bool showDisplay = false;
            bool count = (fields.Count > 0 && !string.IsNullOrEmpty(fields[0]));
            if(count)
            {
                State.Boosters booster = (State.Boosters) Target;
                long quantity = booster[fields[0]];
                int maxBoosters = Util.SingletonBehaviour<GlobalState>.Instance.Config.boosters.maxBoosters;
                string quantityWithOffset = (quantity + offset).ToString();
                // The cap check uses the raw quantity but the offset is added to the shown number.
                // With maxBoosters 9, quantity 10 shows "9+", and quantity 3 with offset 1 shows
                // "4".
                text.text = quantity <= maxBoosters ? quantityWithOffset : (maxBoosters + "+");
                showDisplay = (quantity > 0);
            }

            boosterCountDisplay.SetActive(showDisplay);
            // The buy button appears only when a key is set and the count is zero or less. With no
            // key, both objects are hidden.
            buyButton.SetActive(count && !showDisplay);
        }

    }
}
