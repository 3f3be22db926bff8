/*
 * Registers this object's transform with the global transform service under its serialized usage,
 * either in Awake or in Start, and unregisters it when the object is destroyed.
 */
using UnityEngine;

public class RegisteredTransform : MonoBehaviour
{
    [SerializeField]
    private Registry.TransformUsage usage;

    [SerializeField]
    private bool registerOnAwake;

    [SerializeField]
    private bool InGlobalState;

    public void Awake()
    {
        var transforms = GlobalState.TransformService;
        if (registerOnAwake)
        {
            // With InGlobalState set, Awake registers only when the service holds nothing for this
            // usage, so an existing entry is kept.
            if (!InGlobalState || transforms.Get(usage) == false)
            {
                transforms.Register(transform, usage);
            }
        }
    }

    public void Start()
    {
        if (!registerOnAwake)
        {
            GlobalState.TransformService.Register(transform, usage);
        }
    }

    public void OnDestroy()
    {
        GlobalState.TransformService.Unregister(transform, usage);
    }
}
