/*
 * One reward cell that loads the icon sprite named by the item ID plus "_icon", e.g. "coins" loads
 * "coins_icon", and shows the quantity as text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DailyChallenge
{
    public class DailyChallengeReward : MonoBehaviour
    {
        public const string ITEM_POSTFIX = "_icon";

        [SerializeField] Text text;
        [SerializeField] Image icon;

        public void SetUp(string itemID, int quantity)
        {
            var assetService = GlobalState.AssetService;
            icon.sprite = assetService.LoadAsset<Sprite>(itemID + ITEM_POSTFIX);
            text.text = quantity.ToString();
        }
    } 
}
