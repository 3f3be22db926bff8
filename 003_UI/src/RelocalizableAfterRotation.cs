/*
 * Reparents and places a UI element for the orientation passed to Relocate. It does not listen for
 * rotation events itself, so other code must call it.
 */
using UnityEngine;
using DeviceOrientation;

public class RelocalizableAfterRotation : MonoBehaviour
{
  [SerializeField]
  private RectTransform portraitParent;
  
  [SerializeField]
  private Vector2 portraitPosition;

  [SerializeField]
  private RectTransform landscapeParent;

  [SerializeField]
  private Vector2 landscapePosition;

  private RectTransform rectTransform;

  private void Awake()
  {
    // Cached in Awake, so Relocate works even if it is called before Start.
    this.rectTransform = this.GetComponent<RectTransform>();
  }

  /// <summary>
  /// Portrait uses the portrait parent and position, and any other value uses the landscape ones. A
  /// null parent keeps the current parent.
  /// </summary>
  public void Relocate(ScreenOrientation orientation)
  {
    if (orientation == ScreenOrientation.Portrait)
    {
      if (this.portraitParent != null)
      {
        // The anchored position is overwritten right after reparenting, so the final spot is the
        // configured position relative to the new parent.
        this.transform.SetParent(this.portraitParent);
      }
      this.rectTransform.anchoredPosition = this.portraitPosition;
    }
    else
    {
      if (landscapeParent != null)
      {
        this.transform.SetParent(this.landscapeParent);
      }
      this.rectTransform.anchoredPosition = this.landscapePosition;
    }
  }
}
