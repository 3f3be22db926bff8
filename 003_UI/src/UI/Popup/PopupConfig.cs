using System;
using System.Collections.Generic;

namespace UI.Popup
{
    /// <summary>
    /// What a popup is asked to show: its type, priority, chained popup and the actions run when it
    /// is confirmed or closed. Configs are compared by reference (the manager keys popups by config).
    /// A config class marked with [DefaultPopupType] starts with that type.
    /// </summary>
    public class PopupConfig
    {
        public string title;

        /// <summary>
        /// Fields, not properties: popups add to them with AddAction(ref ...).
        /// </summary>
        public List<Action> affirmativeActions = new List<Action>();
        public List<Action> closeActions = new List<Action>();

        public PopupConfig()
        {
            object[] attributes = GetType().GetCustomAttributes(typeof(DefaultPopupTypeAttribute), false);
            if (attributes.Length > 0)
            {
                this.Type = ((DefaultPopupTypeAttribute)attributes[0]).Type;
            }

            this.Priority = PopupPriority.Normal;
        }

        public PopupType Type { get; set; }

        public PopupPriority Priority { get; set; }

        /// <summary>
        /// The popup shown after this one closes.
        /// </summary>
        public PopupConfig Next { get; set; }

        /// <summary>
        /// The popup type this one was opened from.
        /// </summary>
        public PopupType Origin { get; set; }

        public bool IgnoreOverlay { get; set; }

        public bool IgnoreBackKey { get; set; }

        public bool RemoveIntroAnimation { get; set; }

        public bool RemoveOutroAnimation { get; set; }
    }
}
