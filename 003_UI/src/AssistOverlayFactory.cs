/*
 * Hands out overlay instances from a pool filled with seven copies of the prefab at Start; callers
 * give them back through Release for reuse.
 */
using UnityEngine;

public class AssistOverlayFactory : MonoBehaviour
{
    [SerializeField]
    private GameObject overlayPrefab;

    private readonly Util.GameObjectPool overlayPool = new Util.GameObjectPool();

    public void Start()
    {
        overlayPool.Allocate(overlayPrefab, 7);
    }

    public GameObject Get()
    {
        return overlayPool.Get(overlayPrefab);
    }

    public void Release(GameObject overlay)
    {
        overlayPool.Release(overlay);
    }
}
