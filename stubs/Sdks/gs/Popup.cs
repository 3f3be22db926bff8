// Stand-in for the game's backend client (gs): a CRM popup (its page is not drawn; it only counts as visible).
using System;

namespace gs.popup
{
    public class Popup : IDisposable
    {
        private readonly Action onShown;

        public Popup(int width, int height, string url, Action onShown)
        {
            this.onShown = onShown;
            this.width = width;
            this.height = height;
            this.url = url;
        }

        public int x;
        public int y;
        public int width;
        public int height;
        public string url;

        public event EventHandler<ButtonClickArgs> onButtonClick;
        // No page is loaded here, so loading never fails.
#pragma warning disable 0414
        public event EventHandler<PopupEventArgs> PopupLoadFailed;
#pragma warning restore 0414

        public bool Visible { get; private set; }

        private bool shown;

        /// <summary>
        /// Shows the popup's page (nothing is drawn here); the first show counts as a showing of
        /// its campaign.
        /// </summary>
        public void show()
        {
            this.Visible = true;
            if (!this.shown && this.onShown != null)
            {
                this.onShown();
            }
            this.shown = true;
        }

        /// <summary>Test-only: the player presses the page's button with this id.</summary>
        internal void Click(string id)
        {
            var handler = this.onButtonClick;
            if (handler != null)
            {
                handler(this, new ButtonClickArgs(this, id));
            }
        }

        public void hide()
        {
            this.Visible = false;
        }

        public void Dispose()
        {
            this.Visible = false;
            this.PopupLoadFailed = null;
        }
    }
}
