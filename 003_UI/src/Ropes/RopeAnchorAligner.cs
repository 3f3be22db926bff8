/*
 * Turns a rope anchor on start so it points out of the bubble cluster, unless its parent bubble
 * touches the ceiling, and may show an extension piece; then it removes itself.
 */
using System.Linq;
using UnityEngine;
using Util;


namespace Ropes {
    public class RopeAnchorAligner : MonoBehaviour {
        [SerializeField] private GameObject extension;

        protected void Start() {
            var bubble = transform.parent.GetComponent<BubbleModelBehaviour>().Model;
            bool attachedToCeiling = bubble.Neighbors.Any(b => (b as Bubble).type == BubbleType.Ceiling);
            if (!attachedToCeiling) {
                // make sure rope faces directly out of bubble cluster (= away from 0,0)
                int signx = transform.position.x < 0 ? 1 : -1;
                transform.Rotate(0, 0, 90 * signx);
                var config = GlobalState.Instance.Config.bubbles;
                // numPerRow / 2 is integer division: size 1 and 11 per row give 1 × (5 − 1) = 4,
                // so only anchors at x = ±4 show the extension, an exact float comparison.
                if (config.size * (config.numPerRow / 2 - 1) == Mathf.Abs(transform.position.x)) {
                    extension.SetActive(true);
                }
            }
            Destroy(this);
        }
    }
}
