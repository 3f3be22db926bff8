// What the Map scene holds (scene files do not exist): the objects and components its scene file
// would place. The host builds it when the Map scene loads; the tests build it the same way.
using UI.Map;
using UnityEngine;

internal static class MapScene
{
    /// <summary>
    /// The map's transition listener, GameMap, the user-change reloader, the Facebook login flow,
    /// the CRM placements' ready trigger and the chunk loader with its containers, world arrows and
    /// avatar (tagged "Avatar", with its MapAvatar and walk duration; the buttons and the avatar's
    /// look are art). The chunk prefabs (art) do not exist: each gets the bare MapWorld
    /// component the loader asks of it, so the world's chunk loads (showing nothing).
    /// </summary>
    public static MapChunkLoader Build()
    {
        foreach (MapChunkDefinition definition in Resources.Load<MapChunkFactory>("Factories/MapChunkFactory").Definitions)
        {
            GameObject chunk = Resources.Load<GameObject>("MapChunks/" + definition.AssetName);
            if (chunk.GetComponent<MapWorld>() == null)
            {
                chunk.AddComponent<MapWorld>();
            }
        }

        var map = new GameObject("Map");
        map.AddComponent<MapTransitionListener>();
        map.AddComponent<GameMap>();
        map.AddComponent<Loading.UserChangeReloader>();
        map.AddComponent<Social.FBLoginFlowController>();
        map.AddComponent<CRM.Placement.MapReadyTrigger>();
        var loader = map.AddComponent<MapChunkLoader>();
        foreach (string field in new[] { "nextWorldArrow", "previousWorldArrow" })
        {
            LevelScene.FindField(typeof(MapChunkLoader), field).SetValue(loader, new GameObject(field, typeof(RectTransform)));
        }
        foreach (string field in new[] { "vertical", "horizontal" })
        {
            LevelScene.FindField(typeof(MapChunkLoader), field).SetValue(loader, new GameObject(field, typeof(RectTransform)).transform);
        }
        var avatar = new GameObject("caldevan", typeof(RectTransform)) { tag = StringConstants.Tags.AVATAR };
        LevelScene.FindField(typeof(MapAvatar), "walkDuration").SetValue(avatar.AddComponent<MapAvatar>(), 0.5f);
        LevelScene.FindField(typeof(MapChunkLoader), "caldevan").SetValue(loader, avatar);
        return loader;
    }
}
