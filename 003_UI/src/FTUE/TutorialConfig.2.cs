/*
 * Serializable data model for tutorials: a list of tutorial entries, each with its trigger, level
 * condition and presentation flags, plus a list of reward lists keyed by id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Model.Boosters;

namespace FTUE
{
   #pragma warning disable 0169
   [Serializable]
   public sealed class TutorialConfig
   {
      /// <summary>
      /// One tutorial entry; every field is public and marked SerializeField so Unity serializes it
      /// as plain data.
      /// </summary>
      [Serializable]
      public sealed class TutorialData
      {
         [SerializeField]
         public string id;
         [SerializeField]
         public TutorialTrigger trigger;
         [SerializeField]
         public int level;
         [SerializeField]
         public bool skippable;
         [SerializeField]
         public string config;
         [SerializeField]
         public string reward;
         [SerializeField]
         public string text;
         [SerializeField]
         public bool disableLoadingOverlay;
         [SerializeField]
         public bool unlockKidPowerUp;
         [SerializeField]
         public string nameKidPowerUp;
         [SerializeField]
         public string identifier;
         [SerializeField]
         public bool inMap;
         [SerializeField]
         public int step;
         [SerializeField]
         public LevelContentTypeTrigger levelContentTypeTrigger;
         /// <summary>
         /// Starts as Equals unless the serialized data supplies another comparer.
         /// </summary>
         [SerializeField]
         public ComparerType levelComparer = ComparerType.Equals;
      }

      /// <summary>
      /// Holds booster and bubble type arrays for a trigger that depends on a level's content.
      /// </summary>
      [Serializable]
      public sealed class LevelContentTypeTrigger
      {
         [SerializeField]
         public BoosterType[] boostersType;
         [SerializeField]
         public BubbleType[] bubblesType;
      }


      /// <summary>
      /// A single reward entry, pairing an item string with a count.
      /// </summary>
      [Serializable]
      public sealed class Reward
      {
         [SerializeField]
         public string item;
         [SerializeField]
         public int count;
      }

      /// <summary>
      /// Groups several rewards under one id string.
      /// </summary>
      [Serializable]
      public sealed class RewardList
      {
         [SerializeField]
         public string id;
         [SerializeField]
         public List<TutorialConfig.Reward> rewards;
      }

      /// <summary>
      /// Both lists are filled only by deserialization; nothing here creates or validates them.
      /// </summary>
      [SerializeField]
      public List<TutorialConfig.TutorialData> tutorials;
      [SerializeField]
      public List<TutorialConfig.RewardList> rewardLists;
   }
}
