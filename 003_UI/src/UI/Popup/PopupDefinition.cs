/*
 * Configures one popup as an asset: its PopupType key, a prefab or an asset name to load instead,
 * a display sound, a connectivity requirement, and flags for removing the intro and outro
 * animations. PopupFactory keys definitions by Type and instantiates Prefab when set, falling back
 * to loading by AssetName.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.Popup {
    public class PopupDefinition : ScriptableObject {

#pragma warning disable 0649

        [SerializeField]
        private PopupType type;

        [SerializeField]
        private string assetName;

        /// <summary>
        /// When set, PopupFactory instantiates this directly and never consults AssetName.
        /// </summary>
        [SerializeField]
        private GameObject prefab;

        [SerializeField]
        private AudioClip displaySound;

        [SerializeField]
        private bool requiresConnectivity;

        [Header("Animations")]
        [SerializeField]
        private bool removeIntroAnimation;

        [SerializeField]
        private bool removeOutroAnimation;

#pragma warning restore 0649

        public PopupType Type {
            get { return type; }
        }

        public string AssetName {
            get { return assetName; }
            set { assetName = value; }
        }

        public GameObject Prefab {
            get { return prefab; }
            set { prefab = value; }
        }

        public AudioClip DisplaySound {
            get { return displaySound; }
        }

        public bool RequiresConnectivity {
            get { return requiresConnectivity; }
        }

        public bool RemoveIntroAnimation {
            get { return removeIntroAnimation; }
        }

        public bool RemoveOutroAnimation {
            get { return removeOutroAnimation; }
        }
    }

}
