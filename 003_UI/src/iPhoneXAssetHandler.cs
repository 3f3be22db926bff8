/*
 * At Start on a 1125x2436 screen in either orientation, places this object and shows or hides the
 * listed GameObjects; on other screens the component removes itself. The static runningOnIphoneXFamily
 * check is wider and also accepts 828x1792 and 1242x2688, so the two checks can give different
 * answers.
 */
using UnityEngine;

public class iPhoneXAssetHandler : MonoBehaviour
{
  [SerializeField]
  private Vector2 anchoredPosition;

  [SerializeField]
  private Vector3 localSpacePos;

  /// <summary>
  /// Applied only to RectTransform objects. It has no default, so it needs a value in the
  /// inspector.
  /// </summary>
  [SerializeField]
  private Vector3 scale;

  [SerializeField]
  private GameObject[] assetsToShow;

  [SerializeField]
  private GameObject[] assetsToHide;

  private void Start()
  {
    if (!(Screen.width == 1125 && Screen.height == 2436 || Screen.height == 1125 && Screen.width == 2436))
    {
      Destroy(this);
      return;
    }

    RectTransform rt = GetComponent<RectTransform>();
    if (rt != null)
    {
        rt.anchoredPosition = anchoredPosition;
        rt.localScale = scale;
    }
    else
    {
        // Non-UI objects are only moved, and their scale stays as it was.
        transform.localPosition = localSpacePos;
    }

    // Hiding runs last, so an object listed in both arrays ends up hidden.
    foreach (GameObject go in assetsToShow)
    {
      go.SetActive(true);
    }

    foreach (GameObject go in assetsToHide)
    {
      go.SetActive(false);
    }
  }

  public static bool runningOnIphoneXFamily
  {
    get {
            // Each size is accepted in portrait or in landscape.
            bool hasIphoneXWidth = Screen.width == 1125 && Screen.height == 2436 || Screen.height == 1125 && Screen.width == 2436;
            bool hasIphoneXSWidth = Screen.width == 828 && Screen.height == 1792 || Screen.height == 828 && Screen.width == 1792;
            bool hasIphoneXSMAXWidth = Screen.width == 1242 && Screen.height == 2688 || Screen.height == 1242 && Screen.width == 2688;

            return hasIphoneXWidth || hasIphoneXSWidth || hasIphoneXSMAXWidth;
    }
  }
}
