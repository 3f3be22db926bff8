/*
 * Holds a set photo's background and character images. At the end of the first frame, it scales
 * the photo so the background's height matches the parent's height.
 */
using UnityEngine;
using UnityEngine.UI;
using Util;

namespace Collectables.UI
{
    public class EntryPhoto : MonoBehaviour
    {
        [SerializeField] private Image background;
        [SerializeField] private Image character;

        public Image Background { get { return background; } }
        public Image Character { get { return character; } }

        private void Start()
        {
            // for some reason need to wait
            FrameUtil.AtEndOfFrame(() =>
            {
                float imageHeight = (background.transform as RectTransform).rect.height;
                var containerSize = (transform.parent as RectTransform).rect.size;
                // For example, a 1200-high background inside a 600-high parent gives a uniform
                // scale of 0.5.
                var scale = containerSize.y / imageHeight;
                transform.localScale = new Vector3(scale, scale, 1);
            });
        }
    }
}
