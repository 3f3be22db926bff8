/*
 * Shows an end-of-level live-event progress bar. When events can be shown and one exists, it loads
 * that event's named prefab from LiveEvents/ProgressBar, or uses the default prefab when the name
 * is empty; in every other case this placeholder destroys itself.
 */
using UnityEngine;
using LiveEvents;

public class ProgressBarInstance2D : PrefabInstance2D
{
    protected override void Create()
    {
        Service.LiveEventService liveEventService = GlobalState.LiveEventService;
        if (liveEventService.CanShowEvents())
        {
            LiveEvent endOfLevelEvent = liveEventService.GetEndOfLevelEvent();
            if (endOfLevelEvent != null)
            {
                var prefabName = endOfLevelEvent.Definition.progressPrefab;
                if (prefabName.Length > 0)
                {
                    // The instance is created in the load callback, so the bar appears under this
                    // transform only after the asset arrives.
                    GlobalState.AssetService.LoadAssetAsync<GameObject>("LiveEvents/ProgressBar/" + prefabName, (asset) =>
                    {
                        GameObject.Instantiate(asset, this.transform, false);
                    });
                }
                else
                {
                    base.Create();
                }
            }
            else
            {
                Destroy(this.gameObject);
            }
        }
        else
        {
            Destroy(this.gameObject);
        }
    }
}
