using System;
using UnityEngine;
using UnityEngine.UI;

namespace Store
{
    /// <summary>
    /// The button at the end of the store list that shows the full list or the short one.
    /// </summary>
    public class StoreExpandButton : MonoBehaviour
    {
        [SerializeField] private Button button = null;
        [SerializeField] private GameObject expandLabel = null;
        [SerializeField] private GameObject collapseLabel = null;

        public void Initialize(bool expanded, Action<bool> loadList)
        {
            if (this.expandLabel != null)
            {
                this.expandLabel.SetActive(!expanded);
            }
            if (this.collapseLabel != null)
            {
                this.collapseLabel.SetActive(expanded);
            }
            this.button.onClick.AddListener(() => loadList(!expanded));
        }
    }
}
