/*
 * Holds one day's rewards: SetUp instantiates a DailyLoginReward for each entry the daily login
 * service returns for that day, then shows or hides the check mark. ShowExplosion plays the
 * particle burst and, 0.7 seconds later, shows the check mark and invokes the caller's callback.
 */
using Rewards.Model;
using UnityEngine;
using Util;

namespace DailyLogin.UI
{
    public class DailyLoginRewardsContainer : MonoBehaviour
    {
        [SerializeField] GameObject rewardPrefab;
        [SerializeField] RectTransform rewardsContainer;
        [SerializeField] ParticleSystem explosion;
        [SerializeField] private GameObject checkMark = null;

        public void SetUp(int day,bool force=false)
        {

            DailyLoginReward reward;
            foreach (var rewardInfo in GlobalState.DailyLoginService.GetRewards(day))
            {
                reward = Instantiate(rewardPrefab, rewardsContainer, false).GetComponent<DailyLoginReward>();
                reward.SetUp(rewardInfo);
            }

            if (force)
            {
            	ActiveCheckMark();	
            }else{
            	checkMark.SetActive(false);
            }
            

        }

        private void ActiveCheckMark()
        {
            checkMark.SetActive(true);
            FrameUtil.AfterDelay(1.0f, () =>
            {
                // One second after the check mark appears, its particle effect is frozen by
                // setting its playback speed to zero.
                checkMark.GetComponentInChildren<ParticleSystem>().playbackSpeed = 0;
            });
        }

        public void ShowExplosion(System.Action callback)
        {
            explosion.Play();
            FrameUtil.AfterDelay(0.70f, () =>
            {
                ActiveCheckMark();
                callback();
            });
            
        }
        
    


    }
}
