// Stand-in for the game's backend client (gs): arguments of popup events.
using System;

namespace gs.popup
{
    public class PopupEventArgs : EventArgs
    {
        public PopupEventArgs(Popup popup)
        {
            this.popup = popup;
        }

        public readonly Popup popup;
    }

    public class ButtonClickArgs : PopupEventArgs
    {
        public ButtonClickArgs(Popup popup, string id) : base(popup)
        {
            this.id = id;
        }

        public readonly string id;
    }
}
