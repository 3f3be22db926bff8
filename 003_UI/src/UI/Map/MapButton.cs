/*
 * A level button on a map. It holds the level it opens, shows its number and opens the level when
 * clicked. Buttons register by level number, so a button can find the one before it, which is
 * where the avatar walks from.
 */
using System.Collections.Generic;
using Model;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Map
{
    public class MapButton : MonoBehaviour
    {
        private static readonly Dictionary<int, MapButton> buttons = new Dictionary<int, MapButton>();

        /// <summary>
        /// The level of the last button the avatar was placed on.
        /// </summary>
        public static int PreviousMax { get; private set; }

        [SerializeField]
        protected Button button;
        [SerializeField]
        protected Image buttonIcon;
        [SerializeField]
        protected Text buttonText;

        protected int levelNumber;
        protected LevelType levelType;
        protected string levelAssetName;

        public virtual void Click(string nextScene)
        {
            EnterLevelHelper.GoToLevel(this.levelNumber, this.levelType, this.levelAssetName);
        }

        /// <summary>
        /// Takes the level number from the parent's name and registers the button under it.
        /// </summary>
        protected virtual void SetLevelNumberFromParent()
        {
            this.levelNumber = System.Convert.ToInt32(this.transform.parent.name);
            this.levelAssetName = string.Format("Level_{0}", this.levelNumber);
            this.buttonText.text = this.levelNumber.ToString();
        }

        protected void DeactivateButton()
        {
            buttons[this.levelNumber] = this;
            this.buttonIcon.enabled = false;
            this.button.interactable = false;
        }

        protected Transform GetPreviousButton()
        {
            MapButton previous;
            return buttons.TryGetValue(this.levelNumber - 1, out previous) && previous != null ? previous.transform : null;
        }

        protected void RegisterPreviousMax()
        {
            PreviousMax = this.levelNumber;
        }

        protected virtual void OnDestroy()
        {
            MapButton registered;
            if (buttons.TryGetValue(this.levelNumber, out registered) && registered == this)
            {
                buttons.Remove(this.levelNumber);
            }
        }
    }
}
