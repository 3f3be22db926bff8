/*
 * Adds fading to the photo state update: both photo images drop to unselectedOpacity while the
 * card is unselected and return to full opacity when it is selected.
 */
using UnityEngine;
using UnityEngine.UI;
using Collectables.Model;

namespace Collectables.UI
{
    public class CarouselPhotoContainer : EntryPhotoContainer
    {
        [SerializeField] private float unselectedOpacity;

        public override void UpdateState(bool selected, CollectablesSetState state)
        {
            base.UpdateState(selected, state);
            // Color is a struct, so each color is copied, its alpha is changed, and it is assigned
            // back.
            Color backgroundColor = Photo.Background.color;
            Color characterColor = Photo.Character.color;
            backgroundColor.a = selected ? 1 : unselectedOpacity;
            characterColor.a = selected ? 1 : unselectedOpacity;
            Photo.Background.color = backgroundColor;
            Photo.Character.color = characterColor;
        }
    }
}
