using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Model
{

    /// <summary>
    /// Associates a puzzle level with an ordered list of colors that will be available to the player in that puzzle as the key change mechanic.
    /// </summary>
    [System.Serializable]
    public sealed class ColorCycleDefinition : Observable
    {

        /// <summary>
        ///Each puzzle level has one or more colors associated with progressing the puzzle.
        ///The sequence should be as small as possible to cover all expected colors, but we   introduce a new order declaration to define cases where more colors than colored targets   are in the color cycle.
        ///This additional order declaration is used as a flag to read one or more colors used exclusively as a key change.
        ///Numbers indicate the original color defined in colorMapDefinition.color and negative numbers indicate color without a target.
        ///Since numbers are used to indicate a position in a set, they should be contiguous.
        /// </summary>
        public int[] colors;

        [JsonIgnore]
        public int CurrentValue
        {
            get
            {
                // After a color is eliminated this can be -1, so callers must accept values with
                // no target color.
                return colors[index];
            }
        }

        /// <summary>
        /// Static, so it is shared by every cycle instance, and each new instance or level start
        /// refills it with all six colors.
        /// </summary>
        public static List<BubbleColor> allAvailableColors = new List<BubbleColor>();

        /// <summary>
        /// The bubble color at the current position of the cycle.
        /// </summary>
        [JsonIgnore]
        public BubbleColor Color
        {
            // The stored value is a bit position, so 2 gives the flag value 4.
            get
            {
                // converts the index of the color bit to its enumeration value.
                return (BubbleColor)(1 << colors[index]);
            }
        }

        /// <summary>
        /// Default index for color cycle to the first color. If no reset is done, the cycle will continue from its last known position.
        /// </summary>
        private int index;

        /// <summary>
        /// Saved copy of original colors when there are eliminated colors. Needed to map bubble bit value back to original declared bit.
        /// </summary>
        private int[] originalColors;

        /// <summary>
        /// Puzzle level associated with this cycle. Must match LevelLoader.currentLevelLoaded.
        /// </summary>
        public int puzzleLevel;

        /// <summary>
        /// Default constructor to declare event listeners.
        /// </summary>
        public ColorCycleDefinition()
        {
            originalColors = null;
            // Constructing any instance clears eliminations already recorded in the shared list.
            ResetAllAvailableColors();

            // Without the global state singleton, no handlers are registered and the cycle never
            // reacts to level events.
            if (Util.SingletonBehaviour<GlobalState>.Instance != null)
            {
                GlobalState.EventService.AddEventHandler<LevelIntroCompleteEvent>(OnLevelIntroComplete);
                GlobalState.EventService.AddEventHandler<Caldevan.BossMode.StartNextPuzzleEvent>(OnStartNextPuzzle);
            }
        }

        /// <summary>
        /// Loads the color cycle definition for the puzzle.
        /// </summary>
        public void OnLevelIntroComplete(LevelIntroCompleteEvent gameEvent)
        {
            if (puzzleLevel == LevelLoader.currentLevelLoaded)
            {
                index = 0;
                ResetAllAvailableColors();
                // Eliminations are only tracked for the cycle whose level is loaded, from its
                // intro until the next boss puzzle starts.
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
            // At most one full lap, so an empty or all-negative cycle ends the loop. With {0, -1,
            // 2} and index 0, the index moves to 2.
            for (int attempts = colors.Length; attempts > 0; attempts--)
            {
                index = (index + 1) % colors.Length;
                if (colors[index] >= 0)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Used to return to the first color in the color sequence.
        /// </summary>
        public void Reset()
        {
            index = 0;
        }

        void ResetAllAvailableColors()
        {
            allAvailableColors.Clear();
            for (int i = 0; i < 6; i++)
            {
                allAvailableColors.Add((BubbleColor)(1 << i));
            }
        }

        void OnColorEliminated(ColorEliminatedEvent gameEvent)
        {
            allAvailableColors.Remove(gameEvent.color);

            // The copy is taken only on the first elimination, so it keeps the colors as declared.
            originalColors = originalColors ?? colors.ToArray();

            // Turns the flag back into its bit position, for example 8 gives 3. Rounding absorbs
            // floating-point error from the log.
            var colorValue = (int)Mathf.Round(Mathf.Log((int)gameEvent.color, 2));

            for (int i = 0, count = colors.Length; i < count; i++)
            {
                if (colors[i] == colorValue)
                {
                    // Advance skips -1 entries, and the current index is moved off them below.
                    colors[i] = -1;
                }
            }

            if (colors.Length > 0 && colors[index] < 0)
            {
                Advance();
            }
        }
    }
}
