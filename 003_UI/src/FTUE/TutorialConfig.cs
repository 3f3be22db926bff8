/*
 * Serializable data that Unity stores for the tutorial flow: a list of tutorial definitions and a
 * separate list of reward lists keyed by string id. Each tutorial carries its trigger, a level
 * with a comparison mode, display text, free-form config and reward strings, and power-up and map
 * behaviour flags.
 */
using System.Collections.Generic;
using GameLogic;
using UnityEngine;
namespace FTUE
{
    [System.Serializable]
    public sealed class TutorialConfig
    {
	    [SerializeField] public List<TutorialData> tutorials;
	    [SerializeField] public List<RewardList> rewardLists;
	   
        [System.Serializable]
        public sealed class TutorialData
        {
            [SerializeField] public string id;
            [SerializeField] public TutorialTrigger trigger;
            [SerializeField] public int level;
            /// <summary>
            /// Defaults to Equals, so a newly created entry compares against the exact level unless
            /// the data sets another comparer.
            /// </summary>
            [SerializeField] public ComparerType levelComparer = ComparerType.Equals;
            [SerializeField] public bool skippable;
            [SerializeField] public string config; // specific data to be used by the tutorial 
            [SerializeField] public string reward; // reward for completing the tutorial

            [SerializeField] public string text;
            [SerializeField] public bool disableLoadingOverlay;

            //behaviour parameters
            [SerializeField] public bool unlockKidPowerUp;
            [SerializeField] public string nameKidPowerUp;
            [SerializeField] public string identifier;
            [SerializeField] public bool inMap;
            [SerializeField] public int step;
        }
        
        /// <summary>
        /// One item name with its quantity; several of these make up a RewardList.
        /// </summary>
        [System.Serializable]
        public sealed class Reward
        {
            [SerializeField] public string item;
            [SerializeField] public int count;
        }

        [System.Serializable]
        public sealed class RewardList
        {
            /// <summary>
            /// Identifies the group of rewards; the rewards themselves are listed in order below.
            /// </summary>
            [SerializeField] public string id;
            [SerializeField] public List<Reward> rewards;
        }
    }
}
