/*
 * On screens that GPXL matches, sets this camera's orthographic size to 3; on other screens the
 * component removes itself. Scale is public so it can run later when scaleOnAwake is off.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class GPXLCameraScaler : MonoBehaviour
{
  [SerializeField]
  private bool scaleOnAwake = true;

  private void Awake()
  {
    if (scaleOnAwake)
    {
      Scale();
    }
  }

  public void Scale()
  {
    if (!GPXL.runningOnGooglePixel)
    {
      // Removes only this component and leaves the camera unchanged.
      Destroy(this);
      return;
    }

    Camera cameraComponent = GetComponent<Camera>();
    cameraComponent.orthographicSize = 3.0f;
  }
}
