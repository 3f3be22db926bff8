/*
 * Drives one world section of the map. Initialize stores the chunk definition and must run before
 * Start, because Start reads it. Start adds a lock if the user has not reached the world's first
 * level. Otherwise, if the user's max level lies inside this world, Start raises the stored max
 * world level and sizes the parent scroll content to this world. A one-shot MaxLevelIncreasedEvent
 * handler adds the lock later.
 */
using UI.Map;
using UnityEngine;
using UnityEngine.UI;

public class MapWorld : MonoBehaviour
{
    [SerializeField] private GameObject lockPrefab;

    private MapChunkDefinition mapData;

    public MapChunkDefinition MapData
    {
        get { return mapData; }
    }

    public void Initialize(MapChunkDefinition mapData)
    {
        this.mapData = mapData;
        GlobalState.EventService.AddEventHandler<MaxLevelIncreasedEvent>(CheckLock);
    }

    public void Start()
    {
        var user = GlobalState.User;
        if (user.maxLevel < mapData.MinLevel)
        {
            AddLock();
        }
        else
        {
            // For example, with MinLevel 21, MaxLevel 40, maxLevel 25 and maxWorldLevel 20,
            // maxWorldLevel becomes 40. The value is never lowered.
            if (ContainsLevel(user.maxLevel) && user.maxWorldLevel < mapData.MaxLevel)
            {
                user.maxWorldLevel = mapData.MaxLevel;
            }

            var scrollRect = GetComponentInParent<ScrollRect>();
            if (scrollRect != null)
            {
                scrollRect.content.sizeDelta = this.GetComponent<RectTransform>().sizeDelta;
            }
        }
    }

    public void OnDestroy()
    {
        GlobalState.EventService.RemoveEventHandler<MaxLevelIncreasedEvent>(CheckLock);
    }

    private bool ContainsLevel(long level)
    {
        // Side levels count as part of this world even when they fall outside the Min/Max range.
        return (level >= mapData.MinLevel && level <= mapData.MaxLevel) || mapData.SideLevels.Contains(level);
    }

    private void CheckLock()
    {
        // The handler removes itself before checking, so it runs at most once per world.
        GlobalState.EventService.RemoveEventHandler<MaxLevelIncreasedEvent>(CheckLock);
        if (GlobalState.User.maxLevel == mapData.MinLevel)
        {
            AddLock();
        }
    }

    private void AddLock()
    {
        if (lockPrefab != null)
        {
            var lockInstance = Instantiate(lockPrefab, transform);
            // Copies the prefab's own local position and scale onto the lock under this world.
            lockInstance.transform.localPosition = lockPrefab.transform.localPosition;
            lockInstance.transform.localScale = lockPrefab.transform.localScale;
        }
    }
}
