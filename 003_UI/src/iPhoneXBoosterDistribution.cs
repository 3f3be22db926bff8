/*
 * On a 1125x2436 screen in either orientation, places this RectTransform every frame by child
 * count. At or above maxBoostersCount it uses maxBoostersPosition, and below that it uses
 * originalPosition.
 */
using UnityEngine;

public class iPhoneXBoosterDistribution : MonoBehaviour
{
  [SerializeField]
  private int maxBoostersCount;
  [SerializeField]
  private Vector3 maxBoostersPosition;
  [SerializeField]
  private Vector3 originalPosition;

  private RectTransform rectTransform;

  private void Start()
  {
    // Because the checks are nested, the component is removed only when neither the portrait nor
    // the landscape size matches.
    if(Screen.width != 1125 || Screen.height != 2436)
    {
      if(Screen.height != 1125 || Screen.width != 2436)
      {
        Destroy(this);
      }
    }

    rectTransform = GetComponent<RectTransform>();
  }

  private void Update()
  {
    if(transform.childCount >= maxBoostersCount)
    {
      // The Vector3 becomes a Vector2 here, so z is dropped.
      rectTransform.anchoredPosition = maxBoostersPosition;
    }
    else
    {
      rectTransform.anchoredPosition = originalPosition;
    }
  }
}
