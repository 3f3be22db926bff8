// Stand-in for the game's backend client (gs): the scene object that shows a cached CRM popup page.
using UnityEngine;

namespace gs.popup
{
    public class FileCachePopup : MonoBehaviour
    {
        public bool Visible { get; private set; }

        public void show()
        {
            this.Visible = true;
        }

        public void hide()
        {
            this.Visible = false;
        }
    }
}
