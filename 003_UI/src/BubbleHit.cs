/*
 * Turns a hit into a blocking pop death on the same object, and ignores None animations and
 * bubbles whose model is inactive.
 */
using Animation;
using UnityEngine;

public class BubbleHit : MonoBehaviour
{
    public void GetHit(AnimationType deathAnimationType)
    {
        // None means no death effect, so OnHit overrides never receive it.
        if (deathAnimationType != AnimationType.None)
        {
            OnHit(deathAnimationType);
        }
    }

    protected virtual void OnHit(AnimationType deathAnimationType)
    {
        Bubble bubble = GetComponent<BubbleModelBehaviour>().Model;
        if (bubble.Active == false)
        {
            return;
        }

        BaseBubbleDeath death = GetComponent<BaseBubbleDeath>();
        death.AddBlockingEffect(gameObject, deathAnimationType, BubbleDeathType.Pop);
    }
}
