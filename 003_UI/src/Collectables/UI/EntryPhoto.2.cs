/*
 * Holds a photo's background and character layers, and once layout is done scales itself so the
 * background fills the parent's height.
 */
using UnityEngine;
using UnityEngine.UI;
using Collectables.Model;
using Util;


namespace Collectables.UI {
	
	public class EntryPhoto : MonoBehaviour {

		[SerializeField] private Image background;
		[SerializeField] private Image character;

		public Image Background { get { return background; } }
		public Image Character { get { return character; } }


		// scale the photo to fit the parent container's height
		private void Start() {
			// Waiting to end of frame lets rect sizes come from finished layout; a 200-high
			// background in a 100-high parent gives scale 0.5.
			FrameUtil.AtEndOfFrame(() => {
				RectTransform thisTransform = background.transform as RectTransform;
				float height = thisTransform.rect.height;
				RectTransform containerParent = transform.parent as RectTransform;
				float parentHeight = containerParent.rect.size.y;
				float scale = parentHeight / height;
				transform.localScale = new Vector3(scale, scale, 1);
			});
		}
	}
}
