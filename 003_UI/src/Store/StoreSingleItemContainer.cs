using UnityEngine;
using UnityEngine.UI;

namespace Store
{
    /// <summary>
    /// One bundled item of a store entry: its icon and quantity.
    /// </summary>
    public class StoreSingleItemContainer : MonoBehaviour
    {
        [SerializeField] private Image iconImage = null;
        [SerializeField] private Text quantityText = null;

        public void SetIconImage(string itemID)
        {
            this.iconImage.sprite = GlobalState.AssetService.LoadAsset<Sprite>(GlobalState.RewardService.GetAssetName(itemID));
        }

        public void SetQuantity(int quantity)
        {
            this.quantityText.text = quantity.ToString();
        }
    }
}
