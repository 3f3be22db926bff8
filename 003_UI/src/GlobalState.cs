/*
 * The one object that lives through every scene. It holds the service registry that the static
 * accessors below read, creates and registers the services at start, starts the gs client (whose
 * initialisation sends GSInitializedEvent) and runs coroutines that must outlive a scene. When a
 * scene unloads, the transient event handlers are dropped.
 */
using System;
using System.Collections;
using Service;
using UnityEngine;
using UnityEngine.SceneManagement;
using Util;

public sealed partial class GlobalState : SingletonBehaviour<GlobalState>
{
    /// <summary>
    /// On WebGL, keeps the staging server address from the gs descriptor.
    /// </summary>
    public bool useGSStaging;

    private readonly ServiceRegistry services = new ServiceRegistry();

    public ServiceRegistry Services => this.services;

    public GameSection CurrentGameSection { get; set; } = GameSection.Normal;

    public bool InNormalSection => this.CurrentGameSection == GameSection.Normal;

    public static Service.EventService EventService => Instance.Services.Get<Service.EventService>();
    public static BlockadeService Blockade => Instance.Services.Get<BlockadeService>();
    public static Service.AssetService AssetService => Instance.Services.Get<Service.AssetService>();
    public static Service.DailyLoginService DailyLoginService => Instance.Services.Get<Service.DailyLoginService>();
    public static Service.LootTableService LootTableService => Instance.Services.Get<Service.LootTableService>();
    public static Service.AnimationService AnimationService => Instance.Services.Get<Service.AnimationService>();
    public static Service.NotificationsService NotificationsService => Instance.Services.Get<Service.NotificationsService>();
    public static Service.InitializerService InitializerService => Instance.Services.Get<Service.InitializerService>();

    public static gs.log.Logger GetLogger(Type type)
    {
        return gs.LoggerFactory.GetLogger(type);
    }

    /// <summary>
    /// Runs routine on this object, so it survives scene loads.
    /// </summary>
    public Coroutine RunCoroutine(IEnumerator routine)
    {
        return StartCoroutine(routine);
    }

    protected override void Awake()
    {
        base.Awake();
        if (!ReferenceEquals(Instance, this))
        {
            return;
        }
        this.services.SetInstance<Service.EventService>(new Event.EventDispatcher());
        SceneManager.sceneUnloaded += this.OnSceneUnloaded;
        this.RegisterStateServices();
        this.RegisterCoreServices();
        this.RegisterSceneServices();
        this.RegisterLevelServices();
        this.RegisterEconomyServices();
        this.RegisterLiveOpsServices();
        this.RegisterPlatformServices();
    }

    // Each area creates and registers its services in its own part of this class.
    partial void RegisterStateServices();
    partial void RegisterCoreServices();
    partial void RegisterSceneServices();
    partial void RegisterLevelServices();
    partial void RegisterEconomyServices();
    partial void RegisterLiveOpsServices();
    partial void RegisterPlatformServices();

    // Runs once gs has started, before GSInitializedEvent goes out.
    partial void OnGSStarted();

    /// <summary>
    /// gs starts a frame later, once every start object of the first scene has added its handlers.
    /// </summary>
    private void Start()
    {
        StartCoroutine(InitializeGS());
    }

    private IEnumerator InitializeGS()
    {
        yield return null;
        gs.GS.Api.Initialize(() =>
        {
            this.OnGSStarted();
            EventService.Dispatch(new GSInitializedEvent());
        });
    }

    private void OnDestroy()
    {
        SceneManager.sceneUnloaded -= this.OnSceneUnloaded;
    }

    private void OnSceneUnloaded(Scene scene)
    {
        Service.EventService events = EventService;
        if (events != null)
        {
            events.Transient.Clear();
        }
    }
}
