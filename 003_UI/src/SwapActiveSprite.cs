/*
 * Steps a SpriteRenderer through a sprite list on each Swap call and wraps back to the start.
 */
using System.Collections.Generic;
using UnityEngine;

public class SwapActiveSprite : MonoBehaviour
{
  [SerializeField]
  private List<Sprite> sprites;

  private int index;
  private SpriteRenderer spriteRenderer;


  public void Start()
  {
    this.spriteRenderer = this.GetComponent<SpriteRenderer>();
  }

  public void Swap()
  {
    // The index starts at 0 and moves forward before it is used, so with three sprites successive
    // calls show 1, 2, 0, 1.
    index++;
    if (index == sprites.Count)
    {
      index = 0;
    }

    spriteRenderer.sprite = sprites[index];
  }
}
