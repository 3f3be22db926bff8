/*
 * On screens that GPXL matches, moves and scales this object once at Start. UI objects get an
 * anchored position and other objects a local position, and both get the configured scale. On
 * other screens the component removes itself.
 */
using UnityEngine;

public class GPXLTransformModifier : MonoBehaviour
{
  [SerializeField]
  private Vector2 uiPosition;

  [SerializeField]
  private Vector3 localSpacePosition;

  /// <summary>
  /// Defaults to one, so if it is left unset the size does not change.
  /// </summary>
  [SerializeField]
  private Vector3 scale = Vector3.one;

  private void Start()
  {
    if (!GPXL.runningOnGooglePixel)
    {
      Destroy(this);
      return;
    }

    RectTransform rt = GetComponent<RectTransform>();
    if (rt != null)
    {
      rt.anchoredPosition = uiPosition;
      rt.localScale = scale;
    }
    else
    {
      transform.localPosition = localSpacePosition;
      transform.localScale = scale;
    }
  }
}
