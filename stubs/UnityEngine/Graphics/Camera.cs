// Stand-in for the Unity engine: UnityEngine.Camera, with plain orthographic maths over the screen size (nothing is drawn).
namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        Color = 2,
        Depth = 3,
        Nothing = 4
    }

    public class Camera : Behaviour
    {
        private float? fixedAspect;

        /// <summary>The first enabled camera tagged MainCamera, else the first camera.</summary>
        public static Camera main
        {
            get
            {
                Camera[] cameras = FindObjectsOfType<Camera>();
                foreach (Camera camera in cameras)
                {
                    if (camera.enabled && camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }
                // Falls back to the first camera found, while Unity's Camera.main gives null when
                // no enabled camera is tagged MainCamera.
                return cameras.Length > 0 ? cameras[0] : null;
            }
        }

        public bool orthographic { get; set; }

        public float orthographicSize { get; set; } = 5f;

        public float fieldOfView { get; set; } = 60f;

        public float depth { get; set; }

        public int cullingMask { get; set; } = -1;

        public Color backgroundColor { get; set; }

        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;

        public RenderTexture targetTexture { get; set; }

        public int pixelWidth
        {
            get { return targetTexture != null ? targetTexture.width : Screen.width; }
        }

        public int pixelHeight
        {
            get { return targetTexture != null ? targetTexture.height : Screen.height; }
        }

        /// <summary>Width over height: the target's unless set.</summary>
        public float aspect
        {
            get { return fixedAspect ?? (pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f); }
            set { fixedAspect = value; }
        }

        public void Render()
        {
        }

        /// <summary>Orthographic: the view is 2*orthographicSize high around the camera's position (rotation ignored).</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            // orthographic is never checked, so a perspective camera gets the same flat mapping;
            // Unity would use fieldOfView and the depth in position.z.
            Vector3 origin = transform.position;
            float halfHeight = orthographicSize;
            float halfWidth = halfHeight * aspect;
            float x = origin.x + (position.x / pixelWidth * 2f - 1f) * halfWidth;
            float y = origin.y + (position.y / pixelHeight * 2f - 1f) * halfHeight;
            return new Vector3(x, y, origin.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 origin = transform.position;
            float halfHeight = orthographicSize;
            float halfWidth = halfHeight * aspect;
            float x = ((position.x - origin.x) / halfWidth + 1f) * 0.5f * pixelWidth;
            float y = ((position.y - origin.y) / halfHeight + 1f) * 0.5f * pixelHeight;
            return new Vector3(x, y, position.z - origin.z);
        }
    }
}
