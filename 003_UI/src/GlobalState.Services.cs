/*
 * GlobalState's part for the core services: translation, sound, blockades, updates, initialization,
 * transform anchors, tutorials, animations and the device rotation listener.
 */
using Service;
using UnityEngine;

public sealed partial class GlobalState
{
    /// <summary>
    /// Each accessor goes through Instance, so it needs the GlobalState instance to exist. It asks
    /// the container again on every read rather than caching the service.
    /// </summary>
    public static TranslationService TranslationService => Instance.Services.Get<TranslationService>();
    public static SoundService SoundService => Instance.Services.Get<SoundService>();
    public static UpdateService UpdateService => Instance.Services.Get<UpdateService>();
    public static TransformService TransformService => Instance.Services.Get<TransformService>();
    public static TutorialService TutorialService => Instance.Services.Get<TutorialService>();

    /// <summary>
    /// The locale the translations are shown in.
    /// </summary>
    public string CurrentLanguage => TranslationService.CurrentLocale;

    /// <summary>
    /// The update, initializer, sound, animation and tutorial services are components added to
    /// GlobalState's GameObject, so they share its lifetime. The blockade, transform and
    /// translation registries are plain objects held by the container.
    /// </summary>
    partial void RegisterCoreServices()
    {
        this.services.SetInstance<BlockadeService>(new Registry.BlockadeManager());
        this.services.SetInstance<TransformService>(new Registry.TransformRegistry());
        this.services.SetInstance<TranslationService>(new Localization.TranslationManager());
        this.services.SetInstance<UpdateService>(this.gameObject.AddComponent<UpdateManager>());
        this.services.SetInstance<InitializerService>(this.gameObject.AddComponent<InitializerManager>());
        this.services.SetInstance<SoundService>(this.gameObject.AddComponent<Sound.SoundManager>());
        this.services.SetInstance<AnimationService>(this.gameObject.AddComponent<AnimationProxy>());
        this.services.SetInstance<TutorialService>(this.gameObject.AddComponent<FTUE.TutorialManager>());
        // The rotation listener is added and initialized right away but never registered in the
        // container, so no lookup by type reaches it.
        this.gameObject.AddComponent<DeviceOrientation.DeviceRotationListener>().Initialize();
    }
}
