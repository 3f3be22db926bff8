/*
 * Event carrying a newly created sale badge object so a listener can parent, show and track it.
 */
using UnityEngine;

namespace CRM.Placement
{
    public sealed class SaleBadgeInstantiatedEvent : GameEvent
    {
        public GameObject salePrefab;

        public SaleBadgeInstantiatedEvent(GameObject salePrefab)
        {
            this.salePrefab = salePrefab;
        }
    }
}
