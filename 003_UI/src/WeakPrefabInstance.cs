using UnityEngine;
using UnityEngine.Serialization;

public class WeakPrefabInstance : MonoBehaviour
{
    [SerializeField]
    private WeakPrefab weakPrefab;

    [SerializeField]
    private bool runOnStart;

    /// <summary>
    /// FormerlySerializedAs keeps values saved under the old name "throttle".
    /// </summary>
    [SerializeField, FormerlySerializedAs("throttle"), Range(0.0f, 1.0f)]
    private float delay;

    /// <summary>
    /// Runs on awake or start, checks against the serialized RunOnStart boolean
    /// </summary>
    public void Awake()
    {
        Create(false);
    }

    /// <summary>
    /// Runs on awake or start, checks against the serialized RunOnStart boolean
    /// </summary>
    public void Start()
    {
        Create(true);
    }

    /// <summary>
    /// Runs on awake or start, checks against the serialized RunOnStart boolean
    /// </summary>
    private void Create(bool isStart)
    {
        // Exactly one of Awake or Start creates the instance, chosen by runOnStart.
        if (runOnStart == isStart)
        {
            // A zero delay instantiates immediately within the same call.
            if (Mathf.Approximately(delay, 0.0f))
            {
                weakPrefab.Instantiate(transform);
            }
            else
            {
                weakPrefab.InstantiateWithDelay(transform, delay);
            }
        }
    }
}
