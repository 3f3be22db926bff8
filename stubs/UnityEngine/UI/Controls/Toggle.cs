// Stand-in for the Unity engine: UnityEngine.UI.Toggle; onValueChanged fires when isOn changes.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        private bool on;
        private ToggleGroup toggleGroup;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value)
                {
                    return;
                }
                // With a group, any toggle can still be turned off; Unity's group by default keeps
                // one on.
                on = value;
                if (on && toggleGroup != null)
                {
                    toggleGroup.NotifyToggleOn(this);
                }
                onValueChanged.Invoke(on);
            }
        }

        public ToggleGroup group
        {
            get { return toggleGroup; }
            set
            {
                if (toggleGroup != null)
                {
                    toggleGroup.UnregisterToggle(this);
                }
                toggleGroup = value;
                if (toggleGroup != null)
                {
                    toggleGroup.RegisterToggle(this);
                    if (on)
                    {
                        toggleGroup.NotifyToggleOn(this);
                    }
                }
            }
        }
    }
}
