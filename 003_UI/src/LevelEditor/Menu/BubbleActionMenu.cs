using System.Collections.Generic;
using System.Linq;
using Model;
using UnityEngine;

namespace LevelEditor.Menu
{
    /// <summary>
    /// The context menu of a bubble (right click on the board): the widgets on this object that
    /// apply to the bubble, in their sort order. A widget that completes closes the menu.
    /// </summary>
    public sealed class BubbleActionMenu : MonoBehaviour
    {
        [SerializeField]
        private LevelManipulator manipulator;
        [SerializeField]
        private Transform content;

        private readonly List<GameObject> items = new List<GameObject>();
        private MenuWidget[] widgets;

        protected void Awake()
        {
            this.widgets = GetComponents<MenuWidget>().OrderBy(w => w.SortOrder).ToArray();
            foreach (MenuWidget widget in this.widgets)
            {
                widget.Manipulator = this.manipulator;
                widget.OnWidgetComplete += this.Hide;
            }
        }

        public void Populate(BubbleData bubble)
        {
            this.Clear();
            foreach (MenuWidget widget in this.widgets.Where(w => w.IsValidFor(bubble)))
            {
                GameObject item = widget.CreateWidget(bubble);
                item.transform.SetParent(this.content, false);
                this.items.Add(item);
            }
        }

        public void Show()
        {
            this.gameObject.SetActive(true);
        }

        public void Hide()
        {
            this.Clear();
            this.gameObject.SetActive(false);
        }

        private void Clear()
        {
            foreach (GameObject item in this.items)
            {
                Destroy(item);
            }
            this.items.Clear();
        }
    }
}
