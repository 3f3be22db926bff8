// Stand-in for the game's backend client (gs): a CRM popup; no renderer exists here, so showing it fails to load.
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
        public event EventHandler<PopupEventArgs> PopupLoadFailed;

        public bool Visible { get; private set; }

        /// <summary>True once show() was called.</summary>
        public bool Shown { get; private set; }

        /// <summary>
        /// The popup's page cannot be rendered without a web view, so loading fails and
        /// PopupLoadFailed is raised.
        /// </summary>
        public void show()
        {
            this.Visible = true;
            if (!this.Shown && this.onShown != null)
            {
                this.onShown();
            }
            this.Shown = true;
            LoggerFactory.GetLogger("gs.popup").Warn("CRM popup {0} cannot be rendered", this.url);
            var handler = this.PopupLoadFailed;
            if (handler != null)
            {
                handler(this, new PopupEventArgs(this));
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
