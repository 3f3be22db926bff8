using System.Collections.Generic;
using System.Linq;
using Model;
using UnityEngine;

namespace LevelEditor
{
    /// <summary>
    /// A puzzle the level editor writes into: its board, winning roll and win rate.
    /// </summary>
    [System.Serializable]
    public class MutablePuzzleData : PuzzleData
    {
        /// <summary>
        /// An editable copy of the puzzle (through its JSON).
        /// </summary>
        public static MutablePuzzleData From(PuzzleData puzzle)
        {
            return JsonUtility.FromJson<MutablePuzzleData>(JsonUtility.ToJson(puzzle));
        }

        public void SetBubbles(IEnumerable<BubbleData> bubbles)
        {
            this.bubbles = bubbles.ToList();
        }

        public void SetRoll(List<RollPair> roll)
        {
            this.roll = roll;
        }

        public void SetWinRate(int winRate)
        {
            this.winRate = winRate;
        }
    }
}
