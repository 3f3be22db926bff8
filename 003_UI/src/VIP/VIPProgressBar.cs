/*
 * Shows VIP progress toward the current threshold reward, along with that threshold's chest. On
 * Start it hides itself when no thresholds remain. Otherwise it animates from
 * PreviousThresholdScore to CurrentThresholdScore while blocking input, then lets the service
 * claim a reached reward and refreshes the text.
 */
using System.Collections;
using System.Collections.Generic;
using Leaderboard;
using Registry;
using Service;
using UI.Popup;
using UnityEngine;
using UnityEngine.UI;
using Util;

namespace VIP
{
    public class VIPProgressBar : MonoBehaviour, Blockade
    {
        [SerializeField] private Image progressBar;
        [SerializeField] private Text progressText;
        [SerializeField] private List<Transform> chests;

        [SerializeField] private Button playButton;
        [SerializeField] private float fillTime = 1.0f;

        private const string PROGRESS_TEXT = "{0}/{1}";
        private const float PROGRESS_MAX = 1.0f;
        private LeaderboardIntermediateReward currentThresholdReward = null;

        private VIPService service = null;

        private Coroutine progressCoroutine = null;

        public BlockadeType BlockadeType
        {
            get
            {
                // While the bar fills, this blockade stops both input and popup input.
                return BlockadeType.Input | BlockadeType.PopupInput;
            }
        }

        private void Start()
        {
            service = GlobalState.VIPService;
            UpdateProgress();
        }

        private IEnumerator BarFillRoutine(int previous, int current, int max)
        {
            // For example, 3 of 5 gives a target fill of 0.6; PROGRESS_MAX is 1, so the ratio is
            // used unchanged.
            var currentfillAmount = ((float) current / (float) max) * PROGRESS_MAX;

            if (previous != current)
            {
                playButton.interactable = false;

                // Waits until popup input is free before adding its own blockade.
                while(GlobalState.Blockade.PopupInputBlocked)
                {
                    yield return null;
                }

                GlobalState.Blockade.Add(this);
                var time = 0.0f;
                var previousFillAmount = ((float) previous / (float) max) * PROGRESS_MAX;
                // Lerp clamps its fraction, so the last frame past fillTime lands on the target;
                // for example, 2 to 3 of 5 runs from 0.4 to 0.6.
                while (time <= fillTime)
                {
                    time += Time.deltaTime;
                    var elapsed = time / fillTime;

                    this.progressBar.fillAmount = Mathf.Lerp(previousFillAmount, currentfillAmount, elapsed);

                    yield return null;
                }

                GlobalState.Blockade.Remove(this);
                playButton.interactable = true;
            }

            this.progressBar.fillAmount = currentfillAmount;

            // Called only after the animation, so a reached threshold is claimed once the bar
            // shows it full.
            service.CheckIntermediateRewards();

            UpdateText();
        }

        private void UpdateProgress()
        {
            if (service.HasIntermediateRewards)
            {
                currentThresholdReward = service.Event.scoreRewards[GlobalState.VIPService.CurrentThreshold];
                // The index is clamped to the last chest; with 3 chests and threshold 5, index 2
                // is shown.
                chests[Mathf.Min(chests.Count - 1, service.CurrentThreshold)].gameObject.SetActive(true);
                UpdateText();
                UpdateProgressBar();
            }
            else
            {
                playButton.interactable = true;
                progressText.gameObject.SetActive(false);
                gameObject.SetActive(false);
            }
        }

        private void UpdateProgressBar()
        {
            // A running fill is stopped first, so only one fill runs at a time.
            if (progressCoroutine != null)
            {
                StopCoroutine(progressCoroutine);
            }
            progressCoroutine = StartCoroutine(
                BarFillRoutine(service.PreviousThresholdScore, service.CurrentThresholdScore, (int)currentThresholdReward.scoreToBeat));
        }

        private void UpdateText()
        {
            // Shows PreviousThresholdScore against the reward cached in UpdateProgress.
            progressText.text = string.Format(PROGRESS_TEXT,
                GlobalState.VIPService.PreviousThresholdScore,
                currentThresholdReward.scoreToBeat);
        }

        void OnDestroy()
        {
            if (progressCoroutine != null)
            {
                StopCoroutine(progressCoroutine);
            }
        }
    }
}
