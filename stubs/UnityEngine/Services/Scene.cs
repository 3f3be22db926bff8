// Stand-in for the Unity engine: UnityEngine.SceneManagement.Scene (a scene known by its name; no scene files exist).
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(string name)
        {
            this.name = name;
        }

        public string name { get; private set; }

        public bool isLoaded
        {
            get { return IsValid() && name == Player.CurrentSceneName; }
        }

        public bool IsValid()
        {
            return !string.IsNullOrEmpty(name);
        }

        public GameObject[] GetRootGameObjects()
        {
            string sceneName = name;
            return Player.RootGameObjects().Where(g => g.sceneName == sceneName).ToArray();
        }
    }
}
