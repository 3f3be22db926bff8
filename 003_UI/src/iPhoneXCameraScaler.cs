/*
 * On a 1125x2436 screen in either orientation, sets this camera's orthographic size from the
 * inspector and moves the camera to a fixed local position; on other screens the component removes
 * itself.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class iPhoneXCameraScaler : MonoBehaviour
{ 
  [SerializeField]
  private float cameraSizeForIPX;

  private void Start()
  {
    if(Screen.width == 1125 && Screen.height == 2436 || Screen.height == 1125 && Screen.width == 2436)
    {
      Camera cameraComponent = GetComponent<Camera>();
      cameraComponent.orthographicSize = cameraSizeForIPX;
      transform.localPosition = new Vector3(0f, 0.48f, -10.0f);
    }
    else
    {
      Destroy(this);
    }
  }
}
