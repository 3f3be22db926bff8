/*
 * Registers this transform with the transform service under its usage, in Awake or Start, and
 * unregisters it in OnDestroy. With InGlobalState set, the Awake path registers only when the
 * service returns no transform for that usage yet.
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
        var transformService = GlobalState.TransformService;

        if (this.registerOnAwake)
        {
            if (!this.InGlobalState || transformService.Get(this.usage) == null)
            {
                transformService.Register(this.transform, this.usage);
            }
        }
    }

    public void Start()
    {
        if (!this.registerOnAwake)
        {
            GlobalState.TransformService.Register(this.transform, this.usage);
        }
    }

    public void OnDestroy()
    {
        GlobalState.TransformService.Unregister(this.transform, this.usage);
    }
}
