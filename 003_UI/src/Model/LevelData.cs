using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace Model
{
    /// <summary>
    /// A level as stored in its JSON file (Resources/Level_N): its puzzles (the board, queue and
    /// randoms of each; a boss level has several), boosters, level modifiers and goal.
    /// </summary>
    [Serializable]
    public class LevelData
    {
        [SerializeField]
        protected string guid;

        [SerializeField]
        protected bool hardLevel;

        [SerializeField]
        protected LevelType type;

        [SerializeField]
        protected PuzzleData[] puzzles = new PuzzleData[0];

        [SerializeField]
        protected BoosterData[] boosters;

        [SerializeField]
        protected LevelModifierData[] modifiers = new LevelModifierData[0];

        /// <summary>
        /// The level's moves when a level overlay names them; 0 (the files) leaves them to the queue.
        /// </summary>
        [SerializeField]
        protected int moves;

        [NonSerialized]
        private int number;

        public string GUID
        {
            get { return this.guid; }
        }

        public bool IsHardLevel
        {
            get { return this.hardLevel; }
        }

        public LevelType Type
        {
            get { return this.type; }
        }

        public int Number
        {
            get { return this.number; }
        }

        public int Moves
        {
            get { return this.moves; }
        }

        public PuzzleData[] Puzzles
        {
            get { return this.puzzles; }
        }

        /// <summary>
        /// Every bubble of every puzzle.
        /// </summary>
        public IEnumerable<BubbleData> Bubbles
        {
            get { return this.puzzles.SelectMany(puzzle => puzzle.Bubbles); }
        }

        public BoosterData[] Boosters
        {
            get { return this.boosters == null || this.boosters.Length == 0 ? null : this.boosters; }
        }

        public LevelModifierData[] Modifiers
        {
            get { return this.modifiers; }
        }

        public static LevelData FromJSON(int level, string json)
        {
            LevelData result = JsonUtility.FromJson<LevelData>(json);
            result.number = level;
            Dictionary<string, object> overlay;
            Dictionary<string, Dictionary<string, object>> overlays = GlobalState.Instance.Config.levelOverlays;
            if (overlays != null && overlays.TryGetValue(level.ToString(), out overlay))
            {
                JsonUtility.FromJsonOverwrite(JsonConvert.SerializeObject(overlay), result);
            }
            return result;
        }
    }
}
