/*
 * GlobalState's part for scenes, popups and assets: the scene service, the popup queue and the
 * asset manager.
 */
using Service;
using UnityEngine;

public sealed partial class GlobalState
{
    public static SceneService SceneService => Instance.Services.Get<SceneService>();
    public static PopupService PopupService => Instance.Services.Get<PopupService>();

    partial void RegisterSceneServices()
    {
        this.services.SetInstance<AssetService>(new Asset.AssetManager());
        this.services.SetInstance<SceneService>(this.gameObject.AddComponent<Loading.SceneTransitionManager>());
        this.services.SetInstance<PopupService>(UI.Popup.PopupManager.Create(this.transform));
    }
}
