/*
 * At the end of the frame after enabling, searches all SpriteRenderers under this object's parent,
 * inactive ones included. Any sprite whose name contains spriteName is copied onto every target
 * renderer; if several match, the last one found wins.
 */
using UnityEngine;

public class CopySprite : MonoBehaviour
{
  #pragma warning disable 0649
  [SerializeField] SpriteRenderer[] targetRenderers;
  [SerializeField] string spriteName;
  #pragma warning restore 0649

  protected void OnEnable()
  {
    Util.FrameUtil.AtEndOfFrame(() =>
    {
      if (transform.parent != null)
      {
        foreach (var renderer in transform.parent.GetComponentsInChildren<SpriteRenderer>(true))
          UpdateSpriteRenderer(renderer);
      }
    });
  }
  
  protected void Start()
  {
    // Start repeats the enable work, so the first activation schedules the copy twice.
    OnEnable();
  }

  private void UpdateSpriteRenderer(SpriteRenderer renderer)
  {
    if (renderer.sprite != null && renderer.sprite.name.Contains(spriteName))
    {
      foreach(var target in targetRenderers)
        target.sprite = renderer.sprite;
    }
  }
}
