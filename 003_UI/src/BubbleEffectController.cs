/*
 * Steps queued enumerator effects once per update, and stays registered with the global update
 * service only while it holds effects, leaving it when empty or destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BubbleEffectController : MonoBehaviour, UpdateReceiver
{
    readonly List<IEnumerator> effects = new List<IEnumerator>();

    public int Count
    {
        get { return effects.Count; }
    }

    public void OnDestroy()
    {
        GlobalState.UpdateService.Updates.Remove(this);
    }

    public void OnUpdate()
    {
        // i advances only when an effect continues, so removing a finished one lets the next shift
        // into slot i without being skipped.
        for (int i = 0; i < effects.Count; )
        {
            IEnumerator effect = effects[i];
            if (effect.MoveNext())
            {
                ++i;
            }
            else
            {
                effects.RemoveAt(i);
            }
        }

        if (effects.Count == 0)
        {
            GlobalState.UpdateService.Updates.Remove(this);
        }
    }

    public void AddEffect(IEnumerator effect)
    {
        effects.Add(effect);
        if (effects.Count == 1)
        {
            GlobalState.UpdateService.Updates.Add(this);
        }
    }
}
