/*
 * Centres this sprite on the main camera in x and y, keeping its own z, and stretches it to cover
 * the orthographic view.
 */
using UnityEngine;

public sealed class FillScreen : MonoBehaviour
{
  public void Start()
  {
    Camera targetCamera = Level.MainCamera;

    MoveToCameraPosition(targetCamera);
    ScaleToFillCamera(targetCamera);
  }

  void MoveToCameraPosition(Camera targetCamera)
  {
    Vector3 cameraPosition = targetCamera.transform.position;
    transform.position = new Vector3(cameraPosition.x, cameraPosition.y, transform.position.z);
  }

  void ScaleToFillCamera(Camera targetCamera)
  {
    float cameraHeight = 2f * targetCamera.orthographicSize;
    float cameraWidth = cameraHeight * targetCamera.aspect;

    var sprite = GetComponent<SpriteRenderer>().sprite;
    Bounds spriteBounds = sprite.bounds;
    // Example: orthographicSize 5 and aspect 1.6 give a 16 by 10 view, so a 4 by 2 sprite gets a
    // scale of 4 by 5. This is a local scale, so it matches the view only under an unscaled
    // parent.
    transform.localScale = new Vector3(cameraWidth / spriteBounds.size.x, cameraHeight / spriteBounds.size.y, 1);
  }
}
