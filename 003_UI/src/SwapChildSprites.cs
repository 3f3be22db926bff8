/*
 * Calls Swap on every active SwapActiveSprite on this object and its children, so they all move
 * forward together.
 */
using UnityEngine;

public class SwapChildSprites : MonoBehaviour
{
  public void Swap()
  {
    SwapActiveSprite[] swapSprites = GetComponentsInChildren<SwapActiveSprite>();
    foreach (SwapActiveSprite swapSprite in swapSprites)
    {
      swapSprite.Swap();
    }
  }
}
