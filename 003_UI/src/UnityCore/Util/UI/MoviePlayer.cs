using UnityEngine;

namespace UnityCore.Util.UI
{
    public class MoviePlayer : MonoBehaviour
    {
        [SerializeField]
        private string path;

        [SerializeField]
        private Color bgColor = Color.black;

        [SerializeField]
        private FullScreenMovieControlMode controlMode;
            
        [SerializeField]
        private FullScreenMovieControlMode debugControlMode = FullScreenMovieControlMode.CancelOnInput;            

        [SerializeField]
        private FullScreenMovieScalingMode scalingMode = FullScreenMovieScalingMode.AspectFit;

        private bool isPlaying;
        private float duration;

        [SerializeField]
        private bool playOnStart;

        public void Start()
        {
            if (playOnStart)
            {
                PlayMovie();
            }
        }

        public void PlayMovie()
        {
            var controlMode = this.controlMode;
            #if UNITY_EDITOR
            controlMode = this.debugControlMode;
            #endif

            Handheld.PlayFullScreenMovie(path, bgColor, controlMode, scalingMode);

            if (DeviceOrientation.DeviceRotationListener.runningOnTablet) {
                GlobalState.Instance.GetComponent<DeviceOrientation.DeviceRotationListener>().TryToEnableTabletMode();
            }
        }
    }
}
