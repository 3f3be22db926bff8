/*
 * Marker on the progress bar that stores a player's birds-rescued count and moves horizontally
 * along the bar.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DailyChallenge
{
    public class DailyChallengePlayerMarker : MonoBehaviour
    {
        [SerializeField] Text positionLabel;
        [SerializeField] RectTransform rectTransform;
        [SerializeField] Image portrait;

        int birdsRescued;

        public int BirdsRescued { get => birdsRescued; set => birdsRescued = value; }

        public void SetPosition(float value)
        {
            // The caller sets only x; y is always 10 in anchored coordinates.
            rectTransform.anchoredPosition = new Vector2(value, 10);
        }

        public void SetPositionLabel(string text)
        {
            positionLabel.text = text;
        }

        /// <summary>
        /// Returns the current x, which the progress bar uses as the starting point of a marker
        /// animation.
        /// </summary>
        public float GetPosition()
        {
            return rectTransform.anchoredPosition.x;
        }

        public void SetPortrait(Sprite sprite)
        {
            portrait.sprite = sprite;
        }

    }
}
