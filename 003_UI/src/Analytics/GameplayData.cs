/*
 * Serializable records of a level's gameplay. Each step holds a position, bubble type, swap count,
 * booster and powerups, and the level record holds its number, seed, move count, type and list of
 * steps. GetData and SetData convert the level record to and from a string-keyed dictionary with
 * matching key names.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Events = Analytics.Events;

namespace Analytics
{
    [Serializable]
    public class GameplayStep
    {
        [SerializeField] private double x;
        [SerializeField] private double y;
        [SerializeField] public BubbleType type;
        [SerializeField] public int swapCount;
        [SerializeField] public string booster;
        [SerializeField] public List<BubbleColor> powerups = new List<BubbleColor>();

        /// <summary>
        /// Stores positions rounded to two decimals as doubles, so (3.14159, 2.71828) becomes 3.14
        /// and 2.72. The getter converts back to the nearest floats, so a value read may differ
        /// slightly from the one set.
        /// </summary>
        public Vector2 Position
        {
            set
            {
                double xVal = Math.Round((double) value.x, 2);
                double yVal = Math.Round((double) value.y, 2);
                x = xVal;
                y = yVal;
            }
            get
            {
                var floatX = Convert.ToSingle(x);
                var floatY = Convert.ToSingle(y);

                return new Vector2(floatX, floatY);
            }
        }
    }

    [Serializable]
    public class GameplayData
    {
        [SerializeField] public int levelNumber;
        [SerializeField] public int levelSeed;
        [SerializeField] public int levelMoveCount;
        [SerializeField] public string gameplayType;

        [SerializeField] public List<GameplayStep> gameplaySteps;

        /// <summary>
        /// Leaves gameplaySteps null; CreateNew gives an empty step list instead.
        /// </summary>
        public GameplayData() {}

        public static GameplayData CreateNew()
        {
            var gameplayData = new GameplayData();
            gameplayData.gameplaySteps = new List<GameplayStep>();
            return gameplayData;
        }

        public Dictionary<string, object> GetData()
        {
            // The gameplaySteps entry is this record's own list object, not a copy, so changes
            // made through the dictionary show up here.
            var dataObject = new Dictionary<string, object>
            {
                {"levelNumber", levelNumber},
                {"levelSeed", levelSeed},
                {"levelMoveCount", levelMoveCount},
                {"gameplayType", gameplayType},
                {"gameplaySteps", gameplaySteps}
            };
            return dataObject;
        }

        public void SetData(Dictionary<string,object> gameData)
        {
            // Each key must be present and hold exactly the boxed type cast to, for example an int
            // and not a long, or the cast throws.
            levelNumber = (int)gameData["levelNumber"];
            levelSeed = (int)gameData["levelSeed"];
            levelMoveCount = (int)gameData["levelMoveCount"];
            gameplayType = (string)gameData["gameplayType"];
            gameplaySteps = (List<GameplayStep>)gameData["gameplaySteps"];
        }
    }
}
