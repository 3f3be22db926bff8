using UnityEngine;

namespace Model.Boosters
{
    /// <summary>
    /// One booster as the asset describes it: its type, the name the user's booster counts and the
    /// translation keys use, its icon, the sound of its activation and the button put in the level.
    /// </summary>
    public sealed class BoosterDefinition : ScriptableObject, BaseDefinition<BoosterType>
    {
        [SerializeField]
        private BoosterType type;

        [SerializeField]
        private string boosterName;

        [SerializeField]
        private Sprite icon;

        [SerializeField]
        private AudioClip activationUISound;

        [SerializeField]
        private GameObject inLevelButtonPrefab;

        public BoosterType Type { get { return type; } }

        public string BoosterName { get { return boosterName; } }

        public Sprite Icon { get { return icon; } }

        public AudioClip ActivationUISound { get { return activationUISound; } }

        public GameObject InLevelButtonPrefab { get { return inLevelButtonPrefab; } }
    }
}
