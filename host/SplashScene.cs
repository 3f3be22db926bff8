// What the Splash scene holds besides GlobalState (scene files do not exist): the start objects its
// scene file would place. The host builds them at start; the tests build them the same way.
using UnityEngine;

internal static class SplashScene
{
    /// <summary>
    /// The start objects, kept across scenes where they live on (the game's DontDestroyOnLoad
    /// component): analytics (with its event map), attribution, the ads controller, the rating
    /// prompt, the CRM monitor (tagged CRM, with its hidden blocker; the sale badge prefab is art)
    /// and the back-button handler, and the crash reporter's start-up and user id setter.
    /// </summary>
    public static void Build()
    {
        var analytics = Kept("Analytics");
        var dispatcher = analytics.AddComponent<Analytics.AnalyticsDispatcher>();
        LevelScene.FindField(dispatcher.GetType(), "eventDefinitions").SetValue(dispatcher, Resources.Load<TextAsset>("Analytics/EventDefinitions"));
        analytics.AddComponent<Analytics.ABGroupAnalytics>();
        analytics.AddComponent<Analytics.SoundAnalyticsDispatcher>();
        analytics.AddComponent<Analytics.Events.SocialEventDispatcher>();

        var adjust = Kept("Adjust");
        adjust.AddComponent<AdjustPlugin.AdjustStartup>();
        adjust.AddComponent<AdjustPlugin.AdjustDispatcher>();
        Kept("IronSource").AddComponent<IronSourceSDK.IronSourceController>();
        Kept("AppRater").AddComponent<AppRater>();

        var crm = Kept("CRM");
        crm.tag = StringConstants.Tags.CRM;
        var blocker = new GameObject("CRMBlocker").AddComponent<RectTransform>();
        blocker.SetParent(crm.transform, false);
        blocker.gameObject.SetActive(false);
        var monitor = crm.AddComponent<CRM.CRMEventMonitor>();
        LevelScene.FindField(monitor.GetType(), "crmBlockerTransform").SetValue(monitor, blocker);
        crm.AddComponent<Android.AndroidBackButtonHandler>();

        new GameObject("Crashlytics").AddComponent<CrashlyticsInfoSetter>();
        new GameObject("Soomla").AddComponent<SoomlaStartup>();
    }

    /// <summary>
    /// The splash loader, which sends a new player into level 1 and a returning one to the map.
    /// The scene wires its onReady to the splash animator: its first state (KoreanTOSGDPRCheck)
    /// asks a first player for consent, and its Advance trigger leads to the intro state
    /// (EnableIntroButtons), which enables the buttons and so runs the loader's choice.
    /// </summary>
    public static Loading.SplashSceneLoader BuildLoader()
    {
        var loader = new GameObject("SplashSceneLoader").AddComponent<Loading.SplashSceneLoader>();
        var intro = loader.gameObject.AddComponent<Animator>();
        loader.gameObject.AddComponent<IntroTransition>();
        var onReady = (UnityEngine.Events.UnityEvent)LevelScene.FindField(typeof(Loading.SceneLoadNotifier), "onReady").GetValue(loader);
        onReady.AddListener(() => ScriptableObject.CreateInstance<KoreanTOSGDPRCheck>()
            .OnStateEnter(intro, default(AnimatorStateInfo), 0));
        return loader;
    }

    /// <summary>
    /// The splash animator's transition (scene data): once Advance is set, the intro state is entered.
    /// </summary>
    private sealed class IntroTransition : MonoBehaviour
    {
        private void Update()
        {
            Animator intro = this.GetComponent<Animator>();
            if (intro.GetBool("Advance"))
            {
                intro.ResetTrigger("Advance");
                ScriptableObject.CreateInstance<EnableIntroButtons>().OnStateEnter(intro, default(AnimatorStateInfo), 0);
            }
        }
    }

    private static GameObject Kept(string name)
    {
        var kept = new GameObject(name);
        kept.AddComponent<DontDestroyOnLoad>();
        return kept;
    }
}
