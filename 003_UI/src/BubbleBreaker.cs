/*
 * Culls whatever enters this trigger through BaseBubbleDeath; subclasses may override KillBubble
 * to change that.
 */
using UnityEngine;

public class BubbleBreaker : MonoBehaviour
{
  protected void OnTriggerEnter2D(Collider2D collider)
  {
    KillBubble(collider.gameObject);
  }

  protected virtual void KillBubble(GameObject bubble)
  {
    BaseBubbleDeath.KillBubble(bubble, BubbleDeathType.Cull);
  }
}
