using System.Collections.Generic;
using Service;
using UnityEngine;

/// <summary>
/// Initializes the targets registered during a frame at its end, each after its dependencies:
/// PreInitialize on all of them in dependency order, then Initialize, then PostInitialize. A target
/// whose dependency has not been registered yet waits for it.
/// </summary>
public sealed class InitializerManager : MonoBehaviour, InitializerService
{
    private readonly List<KeyValuePair<Initializable, Initializable[]>> pending = new List<KeyValuePair<Initializable, Initializable[]>>();
    private readonly HashSet<Initializable> initialized = new HashSet<Initializable>();

    public void Register(Initializable target, params Initializable[] dependencies)
    {
        this.pending.Add(new KeyValuePair<Initializable, Initializable[]>(target, dependencies ?? new Initializable[0]));
    }

    private void LateUpdate()
    {
        if (this.pending.Count == 0)
        {
            return;
        }

        var ordered = new List<Initializable>();
        var placed = new HashSet<Initializable>(this.initialized);
        bool progress = true;
        while (progress)
        {
            progress = false;
            for (int i = 0; i < this.pending.Count; i++)
            {
                KeyValuePair<Initializable, Initializable[]> entry = this.pending[i];
                if (System.Array.TrueForAll(entry.Value, placed.Contains))
                {
                    ordered.Add(entry.Key);
                    placed.Add(entry.Key);
                    this.pending.RemoveAt(i);
                    i--;
                    progress = true;
                }
            }
        }

        foreach (Initializable target in ordered)
        {
            target.PreInitialize();
        }
        foreach (Initializable target in ordered)
        {
            target.Initialize();
            this.initialized.Add(target);
        }
        foreach (Initializable target in ordered)
        {
            target.PostInitialize();
        }
    }
}
