/*
 * Extends the photo state update so that, when the entry is unselected, both photo layers fade to
 * the configured opacity, and selected entries get full opacity.
 */
using UnityEngine;
using UnityEngine.UI;
using Collectables.Model;


namespace Collectables.UI {
	public class CarouselPhotoContainer : EntryPhotoContainer {

		[SerializeField] private float unselectedOpacity;


		public override void UpdateState(bool selected, CollectablesSetState state) {
			base.UpdateState(selected, state);
			// Color is a struct, so alpha is changed on copies that are written back below.
			Color backgroundColor = Photo.Background.color;
			Color characterColor = Photo.Character.color;
			backgroundColor.a = selected ? 1 : unselectedOpacity;
			characterColor.a = selected ? 1 : unselectedOpacity;
			Photo.Background.color = backgroundColor;
			Photo.Character.color = characterColor;
		}
	}
}
