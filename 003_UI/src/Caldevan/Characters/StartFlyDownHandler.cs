/*
 * Forwards a StartFlyDown call to the WoodstockEventHandler on this object's parent.
 */
using UnityEngine;

namespace Caldevan.Characters
{
    public sealed class StartFlyDownHandler : MonoBehaviour {

        public void StartFlyDown()
        {
            transform.parent.GetComponent<WoodstockEventHandler>().StartFlyDown();
        }
    }
}
