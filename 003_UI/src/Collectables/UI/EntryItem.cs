/*
 * Base item tile that shows its complete marker only when the item is complete.
 */
using UnityEngine;
using UnityEngine.UI;
using Collectables.Model;

namespace Collectables.UI
{
    public class EntryItem : MonoBehaviour
    {
        [SerializeField] private Image completeImage;

        public virtual void Setup(ItemInfo item)
        {
            completeImage.gameObject.SetActive(item.Complete);
        }
    }
}
