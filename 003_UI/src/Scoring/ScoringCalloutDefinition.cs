/*
 * Designer-made asset, created from the editor's Create menu, that holds the callout prefabs used
 * by scoring. Each prefab sits in a private serialized field so it can be assigned in the
 * inspector. A matching read-only property lets other code read it without reassigning it. A
 * property returns null when its field was left unassigned in the asset.
 */
using UnityEngine;

namespace Scoring {
    [CreateAssetMenu(menuName = "SPOP/Scoring/Callouts Definition")]
    public class ScoringCalloutDefinition : ScriptableObject {
        [SerializeField]
        private GameObject bubbleCallout;
        [SerializeField]
        private GameObject popCallout;
        [SerializeField]
        private GameObject cullCallout;
        [SerializeField]
        private GameObject powerupUseCallout;
        [SerializeField]
        private GameObject goalCallout;
        [SerializeField]
        private GameObject postWinCull;
        [SerializeField]
        private GameObject postWinMoves;

        public GameObject BubbleCallout { get { return bubbleCallout; } }
        public GameObject PopCallout { get { return popCallout; } }
        public GameObject CullCallout { get { return cullCallout; } }
        public GameObject PowerupUseCallout { get { return powerupUseCallout; } }
        public GameObject GoalCallout { get { return goalCallout; } }
        public GameObject PostWinCull { get { return postWinCull; } }
        public GameObject PostWinMoves { get { return postWinMoves; } }
    }

}
