/*
 * Asset describing help for one obstacle bubble type: the level where it first appears, prefabs
 * for its toggle and help animation, and localisation keys for its title and description. Fields
 * are set in the inspector and exposed read-only.
 */
using System;
using UnityEngine;

namespace Model.Help {
    [CreateAssetMenu( menuName = "SPOP/ObstacleHelpDefinition" )]
    public sealed class ObstacleHelpDefinition : ScriptableObject {
        [SerializeField]
        private BubbleType type;

        [SerializeField]
        private int firstAppearsInLevel;

        [SerializeField]
        private GameObject obstacleTogglePrefab;
        
        [SerializeField]
        private GameObject obstacleHelpAnimationPrefab;
        
        [SerializeField, DropDownFile( "/Data/Localization/Files/_KeyList.json", true )]
        private string titleKey;

        [SerializeField, DropDownFile( "/Data/Localization/Files/_KeyList.json", true )]
        private string descriptionKey;
        
        /// <summary>
        /// ObstacleHelpFactory indexes definitions by this value, so two assets with the same type
        /// cannot share one factory.
        /// </summary>
        public BubbleType Type { get { return type; } }
        
        public int FirstAppearsInLevel { get { return firstAppearsInLevel; } }
        
        public GameObject ObstacleTogglePrefab { get { return obstacleTogglePrefab; } }
        
        public GameObject ObstacleHelpAnimationPrefab { get { return obstacleHelpAnimationPrefab; } }

        public string TitleKey { get { return titleKey; } }
        
        public string DescriptionKey { get { return descriptionKey; } }
    }
}
