/*
 * Daily login reward popup. Setup fills reward containers with check marks for every day before
 * the current one and hides their day placeholders. OnClaim does the same for the current day,
 * plays an explosion that later swaps the text to the come-back key, lowers the arms on the final
 * day, plays a sound, applies the rewards and closes after 1.5 seconds. Close fires the outro
 * trigger and closes for real half a second later. Fade is a coroutine that drives the alpha of
 * the listed images, the texts and the child reward items.
 */
using System.Collections;
using System.Collections.Generic;
using UI.Popup;
using UnityEngine;
using UnityEngine.UI;
using Sound;
using Util;
using DailyLogin;
using Localization;

namespace DailyLogin.UI
{
    public class DailyLoginPopup : Popup
    {
        [SerializeField] List<GameObject> days;
        [SerializeField] List<GameObject> rewards;
        [SerializeField] Button claimButton;
        [SerializeField] private LocalizedText text = null;
        [SerializeField] private Animator popupAnimator = null;
        [SerializeField] private GameObject armUp = null;
        [SerializeField] private GameObject armDown = null;
        [Header("FadeAnimation")]
        public AnimationCurve curve;
        public float time;
        private Coroutine fadeCoroutine;
        public Image[] allImages;
        public Text[] allText;
        public SoundDefinition ballonPopSFX;
        public SoundDefinition starPopSFX;
        private string COMEBACK_KEY = "daily_login_description2";
        private string CLAIM_KEY = "daily_login_description1";

        public override void Close()
        {
            popupAnimator.SetTrigger("DailyLoginPopup_Outro");
            // CloseIgnoringBlockade runs 0.5 s after the outro trigger, which gives the animation
            // time to play.
            FrameUtil.AfterDelay(0.5f, CloseIgnoringBlockade);
        }

        void StopAnimators()
        {
            var animators = GetComponentsInChildren<Animator>();
            foreach(var animator in animators){
                animator.enabled = false;
            }
        }

        public override void Setup(PopupConfig genericConfig)
        {
            base.Setup(genericConfig);

            // CurrentDay is 1-based, so day 1 maps to index 0 of both days and rewards.
            var actualDay = GlobalState.DailyLoginService.CurrentDay() - 1;

            text.SetLocalizedText(CLAIM_KEY);

            for (int i = 0; i < days.Count; i++)
            {
                
                // Only earlier days are filled here; the slot at index actualDay and all later
                // ones keep their placeholders.
                if (i < actualDay)
                {
                    //Previous days
                    days[i].SetActive(false);
                    rewards[i].SetActive(true);
                    // SetUp takes the 1-based day, and force set to true shows the check mark at
                    // once.
                    rewards[i].GetComponent<DailyLoginRewardsContainer>().SetUp(i + 1, true);
                }
                
            }
        }

        public void OnClaim()
        {
            

            var actualDay = GlobalState.DailyLoginService.CurrentDay() - 1;
            // This depends on CurrentDay lying within 1..rewards.Count; any other value makes this
            // indexer throw.
            var reward = rewards[actualDay].GetComponent<DailyLoginRewardsContainer>();
            claimButton.interactable = false;


            //Current day
            days[actualDay].SetActive(false);
            rewards[actualDay].SetActive(true);
            reward.SetUp(actualDay + 1);
            // ChangeClaimText runs as the explosion callback after the container's 0.7 s delay,
            // then waits a further 0.5 s before swapping the text.
            reward.ShowExplosion(ChangeClaimText);

            if (actualDay + 1 == rewards.Count)
            {

                //Lower the arms if the claim is the last one
                armUp.SetActive(false);
                armDown.SetActive(true);
            }

            // Index 6 is the seventh day, which gets the star sound in place of the balloon sound.
            PlaySoundEvent.Dispatch((actualDay == 6) ? starPopSFX : ballonPopSFX);
            GlobalState.DailyLoginService.ClaimCurrentDayRewards();

            // The text swap lands at 0.7 s + 0.5 s = 1.2 s, so it happens before this close at 1.5
            // s.
            FrameUtil.AfterDelay(1.50f, Close);
        }

        private void ChangeClaimText()
        {
            FrameUtil.AfterDelay(0.50f, () =>
            {

                text.SetLocalizedText(COMEBACK_KEY);

            });
        }   

        IEnumerator Fade(System.Func<float, float> PercentageProcessor, System.Action preCallback, System.Action postCallback)
        {
            var dailyLoginReward = GetComponentsInChildren<DailyLoginReward>(true);

            preCallback();

            float crrTime = 0;

            while(crrTime < time)
            {
                // The step is clamped to time, so the final step evaluates at exactly 1; when time
                // is zero or less, the loop never runs.
                crrTime = Mathf.Min(crrTime + Time.deltaTime, time);
                var timePercentage = crrTime / time;
                // PercentageProcessor remaps linear progress (for example p => 1 - p for a
                // fade-out), and the curve then turns the result into alpha.
                var percentage = PercentageProcessor(timePercentage);
                var alphaValue = curve.Evaluate(percentage);

                foreach(var image in allImages)
                {
                    var color = image.color;
                    color.a = alphaValue;
                    image.color = color;
                }
                
                foreach(var text in allText)
                {
                    var color = text.color;
                    color.a = alphaValue;
                    text.color = color;
                }
                
                foreach(var dailyReward in dailyLoginReward)
                {
                    dailyReward.Fade(alphaValue);
                }
                
                yield return null;
            }

            postCallback();
        }
        
    }
}
