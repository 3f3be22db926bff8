/*
 * Shows one challenge participant's portrait, can switch its border to the inspector-set inactive
 * color, and plays a particle effect as highscore feedback.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DailyChallenge
{
    public class DailyChallengeAvatar : MonoBehaviour
    {

        [SerializeField] Image portrait;
        [SerializeField] ParticleSystem onNewHighscoreFX;
        [SerializeField] private Image border;
        [SerializeField] private Color inactiveColor;


        public void SetPortrait(Sprite sprite)
        {
            portrait.sprite = sprite;
        }
        public void SetInactiveColor()
        {
            border.color = inactiveColor;
        }

        public void ShowHighscoreFeedback(AbstractGoTween tweenInfo)
        {
            // The highscore effect is optional in the prefab; when it is not assigned, no feedback
            // is shown and nothing fails.
            if(onNewHighscoreFX != null)
            {
                onNewHighscoreFX.Play();
            }
        }
    }
}
