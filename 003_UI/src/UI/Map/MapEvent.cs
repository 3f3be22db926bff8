/*
 * Declares two map events. GoToWorldEvent carries a world id fixed at construction, and
 * VerticalMapEvent carries no data.
 */
using UI;
using UI.Popup;
using UnityEngine;
using Analytics.Events;
using UnityEngine.UI;
using CRM.Placement;
using Util;
using FTUE;

namespace UI.Map
{
    public class GoToWorldEvent : GameEvent
    {
        public readonly int worldID;
        public GoToWorldEvent(int worldID)
        {
            this.worldID = worldID;
        }
    }

    public class VerticalMapEvent : GameEvent {}
}
