/*
 * Marks the Rope on the same object as a stopper on start, then removes itself.
 */
using UnityEngine;

using Util;


namespace Ropes
{
    public class RopeStopper : MonoBehaviour {
        protected void Start() {
            var chain = GetComponent<Rope>();
            if (chain != null) chain.stopper = true;
            Destroy(this);
        }
    }
}
