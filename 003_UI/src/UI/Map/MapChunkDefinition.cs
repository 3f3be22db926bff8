/*
 * Describes one map chunk as an asset: its world ID, a prefab or an asset name to load instead,
 * the level range and side levels it covers, and whether it is vertical. The world ID, narrowed to
 * int, is the key that Model.GameObjectDefinition requires. MapChunkFactory reads these values
 * when it instantiates and initialises the chunk.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UI.Map {

    public class MapChunkDefinition : ScriptableObject, Model.GameObjectDefinition<int> {

        public static readonly int LEVELS_PER_MAP = 20;


#pragma warning disable 0649

        [SerializeField]
        private long worldID;

        [SerializeField]
        private string assetName;

        [SerializeField]
        private GameObject prefab;

        [SerializeField]
        private long minLevel;

        [SerializeField]
        private long maxLevel;

        [SerializeField]
        private List<long> sideLevels;

        [SerializeField]
        private bool isVertical;

#pragma warning restore 0649

        public int Type {
            // The narrowing cast is unchecked, so a world ID outside the int range wraps to a
            // different key.
            get { return (int)worldID; }
        }

        public string AssetName {
            get { return assetName; }
            set { assetName = value; }
        }

        public GameObject Prefab {
            get { return prefab; }
            set { prefab = value; }
        }

        public long WorldID {
            get { return worldID; }
        }

        public long MinLevel {
            get { return minLevel; }
        }

        public long MaxLevel {
            get { return maxLevel; }
        }

        public List<long> SideLevels {
            get { return sideLevels; }
        }

        public bool IsVertical {
            get { return isVertical; }
        }

    }
}
