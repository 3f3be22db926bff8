/*
 * Previews how the edited level's random bubbles would roll. RollRandoms swaps each random
 * bubble's editor sprite for the type its randomizer gives from the stored seed, and UnRollRandoms
 * puts the generic random sprite back. The singleton answers seeded-random requests with
 * RandomSeed only while a preview is active. The winning-roll check is only logged.
 * RandomPreviewRefreshEvent.Dispatch sends a new such event through the global event service.
 */
using LevelEditor.Manipulator;
using Model;
using Modifiers;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Util;

public class RandomPreviewRefreshEvent : GameEvent
{
  public static void Dispatch()
  {
    GlobalState.EventService.Dispatch(new RandomPreviewRefreshEvent());
  }
}

namespace LevelEditor
{
  public sealed class RandomPreviewer : SingletonBehaviour<RandomPreviewer>
  {
    public bool IsPreviewing { get; private set; }
    public int RandomSeed { get; set; }

    /// <summary>
    /// Does nothing unless a preview is showing. Otherwise it clears the flag and restores
    /// randomBubbleSprite on the first Image under each random bubble's view.
    /// </summary>
    public void UnRollRandoms(LevelManipulator manipulator)
    {
      if (IsPreviewing)
      {
        IsPreviewing = false;

        foreach (var data in GetRandomBubbles(manipulator))
        {
          var image = manipulator.Views[data.Key].GetComponentInChildren<UnityEngine.UI.Image>();
          image.sprite = randomBubbleSprite;
        }
      }
    }

    public void RollRandoms(LevelManipulator manipulator)
    {
      // This is set before the seed request so that OnRequestSeed answers it with RandomSeed, so
      // the same seed gives the same preview each time.
      IsPreviewing = true;
      System.Random generator = new System.Random(RequestSeededRandomEvent.Dispatch());
      var randomizers = PuzzleConfiguration.CreateRandomizers(generator, manipulator.Randoms);

      // Additional check to see if the generated roll is a winning one:
      var currentRoll = manipulator.Rolls[0]; // Always look at the first roll.
      var isWinningRoll = PuzzleConfiguration.CheckWinningRoll(currentRoll, randomizers);
      Debug.LogFormat("Is {0}a Winning Roll for this puzzle", ( !isWinningRoll ? "NOT " : string.Empty ));


      foreach (var data in GetRandomBubbles(manipulator))
      {
        var modifier = data.modifiers.First(m => m.type == BubbleModifierType.Random);
        // The Random modifier's data string is the randomizer's index, e.g. "2" selects
        // randomizers[2].
        var randomizer = randomizers[int.Parse(modifier.data)];

        if( randomizer.Blocked ) continue;

        var type = (int) randomizer.GetValue();

        // Only values 0 to 5 index bubbleSprites. A higher value is logged, and that bubble keeps
        // its current sprite.
        if (type > 5)
        {
          Debug.LogError("Random Rolled a Weird Type:" + (BubbleType) type);
          continue;
        }

        var sprite = this.bubbleSprites[type];
        BubbleModifier.SetEditorSprite(manipulator.Views[data.Key], sprite, updateModel: false);
      }
    }

    public void RollNewSeed()
    {
      var randomGenerator = new System.Random();
      // The upper bound of Next is exclusive, so seeds range from 0 to 65535.
      RandomSeed = randomGenerator.Next(0, UInt16.MaxValue + 1);
    }

    public void RefreshPreview(LevelManipulator manipulator)
    {
      if (IsPreviewing)
        RollRandoms(manipulator);
    }

    protected void Start()
    {
      // Only the live singleton registers the seed handler and picks the first seed, so a
      // duplicate instance adds no second handler.
      if (ReferenceEquals(Instance, this))
      {
        GlobalState.EventService.Persistent.AddEventHandler<RequestSeededRandomEvent>(OnRequestSeed);
        RollNewSeed();
      }
    }

    private IEnumerable<BubbleData> GetRandomBubbles(LevelManipulator manipulator)
    {
      var results = manipulator.Models.Values.Where(b => b.modifiers != null &&
       b.modifiers.Any(m => m.type == BubbleModifierType.Random));
      return results;
    }

    private void OnRequestSeed(RequestSeededRandomEvent gameEvent)
    {
      if (IsPreviewing)
        gameEvent.SetRandomSeed(this.RandomSeed);
    }

    private delegate void BubbleTransformation(BubbleData data);

    [SerializeField] private Sprite[] bubbleSprites;
    [SerializeField] private Sprite randomBubbleSprite;
  }
}
