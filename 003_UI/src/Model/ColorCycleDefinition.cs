/*
 * Steps through a level's cycle of colour indices, turning the current one into a BubbleColor flag
 * and skipping entries marked -1. Each instance waits for the level intro of its puzzleLevel, then
 * resets its position and the shared allAvailableColors list and starts listening for eliminated
 * colours. An eliminated colour is dropped from that list and every matching entry in colors
 * becomes -1, so Advance passes over it; the start of the next puzzle stops that listening.
 */
using System.Linq;
using System.Collections.Generic;
using System;

namespace Model
{
   [Serializable]
   public sealed class ColorCycleDefinition : Observable
   {
      /// <summary>
      /// Static, so one list is shared by every instance, and each constructor and each matching
      /// intro refills it.
      /// </summary>
      public static List<BubbleColor> allAvailableColors = new List<BubbleColor>();

      public int[] colors;
      [Newtonsoft.Json.JsonIgnore]
      public int CurrentValue
      {
         get { return colors[index]; }
      }

      [Newtonsoft.Json.JsonIgnore]
      public BubbleColor Color
      {
         // Entries are bit positions: an entry of 3 gives the flag 1 << 3 = 8.
         get { return (BubbleColor)(1 << colors[index]); }
      }

      private int index;
      private int[] originalColors = null;
      public int puzzleLevel;

      public ColorCycleDefinition()
      {
         originalColors = null;
         ResetAllAvailableColors();

         // Handlers are hooked only when GlobalState.Instance exists.
         if (GlobalState.Instance != null)
         {
            GlobalState.EventService.AddEventHandler<LevelIntroCompleteEvent>(OnLevelIntroComplete);
            GlobalState.EventService.AddEventHandler<Caldevan.BossMode.StartNextPuzzleEvent>(OnStartNextPuzzle);
         }
      }

      public void OnLevelIntroComplete(LevelIntroCompleteEvent gameEvent)
      {
         if (puzzleLevel == LevelLoader.currentLevelLoaded)
         {
            index = 0;
            ResetAllAvailableColors();
            GlobalState.EventService.AddEventHandler<ColorEliminatedEvent>(OnColorEliminated);
         }
      }

      public void OnStartNextPuzzle(Caldevan.BossMode.StartNextPuzzleEvent gameEvent)
      {
         if (puzzleLevel == LevelLoader.currentLevelLoaded)
         {
            GlobalState.EventService.RemoveEventHandler<ColorEliminatedEvent>(OnColorEliminated);
         }
      }

      public void Advance()
      {
         // Takes at most colors.Length steps, so if every entry is -1 the index wraps back to
         // where it began.
         for (int i = 0, colorLength = colors.Length; i < colorLength; i++)
         {
            index = (index + 1) % colors.Length;
            if (colors[index] >= 0)
               break;
         }
      }

      public void Reset()
      {
         index = 0;
      }

      /// <summary>
      /// Reset the available colors to all six bubble colors
      /// </summary>
      private void ResetAllAvailableColors()
      {
         allAvailableColors.Clear();

         for (int x = 0; x < 6; x++)
         {
            allAvailableColors.Add((BubbleColor) (1 << x));
         }
      }

      private void OnColorEliminated(ColorEliminatedEvent gameEvent)
      {
         // Remove color from list of available colors that the level can generate or that can be used in spells like spin
         allAvailableColors.Remove(gameEvent.color);

         // Create originalColors array if it doesn't exist
         originalColors = originalColors ?? colors.ToArray();

         // Get index of eliminated color
         int eliminatedColor = (int)UnityEngine.Mathf.Round(UnityEngine.Mathf.Log((int)gameEvent.color, 2));

         // Search maze cycle for instances of the color and replace it with -1
         for (int i = 0, originalColorsLength = colors.Length; i < originalColorsLength; i++)
         {
            if (colors[i] == eliminatedColor)
               colors[i] = -1;
         }

         if (colors.Length > 0 && colors[index] < 0)
            Advance();
      }
   }
}
