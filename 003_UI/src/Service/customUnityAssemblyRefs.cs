/*
 * Declares the service contracts the UI layer calls for popups, quests, rewards, store purchases,
 * registered transforms, translation, tutorials, ads, update loops, user state and VIP
 * leaderboards, and each one extends SharedService. Nothing here is implemented, so every
 * behaviour comes from whichever class implements an interface. The interfaces share no state in
 * this file and require no call order of each other. They are tied together only by the model
 * types their signatures share, such as PopupConfig, QuestRatingType and the State classes.
 */
namespace Service
{
  /// <summary>
  /// Queue and PopupObjects are typed as a List and a Dictionary rather than read-only views, so
  /// their types let callers change them directly as well as through the enqueue and remove
  /// methods.
  /// </summary>
  public interface PopupService : SharedService
  {
    bool Showing { get; }

    UI.Popup.Popup CurrentPopup { get; }

    System.Collections.Generic.List<UI.Popup.PopupConfig> Queue { get; }

    /// <summary>
    /// Keys compare with PopupConfig's Equals and GetHashCode. Without overrides that is reference
    /// identity, so a newly built config with the same contents will not find an existing entry.
    /// </summary>
    System.Collections.Generic.Dictionary<UI.Popup.PopupConfig, UI.Popup.Popup> PopupObjects { get; }

    void EnqueueIfNotExist(UI.Popup.PopupConfig config);

    void Enqueue(UI.Popup.PopupConfig config);

    void EnqueueAux(UI.Popup.PopupConfig config);

    void EnqueueInFront(UI.Popup.PopupConfig config);

    void EnqueueInFrontIfNotExist(UI.Popup.PopupConfig config);

    void EnqueueInFrontAux(UI.Popup.PopupConfig config);

    void EnqueueInFrontAuxAndClose(UI.Popup.PopupConfig config);

    /// <summary>
    /// Lookup and removal take a PopupType, while every enqueue method takes a full PopupConfig.
    /// </summary>
    bool Exists(UI.Popup.PopupType type);

    void SetTheme(string popupFactoryName);

    void RemoveTheme();

    void RemovePopupByType(UI.Popup.PopupType type);

    /// <summary>
    /// BackupPopup and RestorePopup take and return nothing, so anything saved between the two
    /// calls is held inside the implementation.
    /// </summary>
    void BackupPopup();

    void RestorePopup();
  }

  public interface QuestService : SharedService
  {
    bool Enabled { get; }

    bool HasProgressed { get; }

    int CurrentTier { get; }

    /// <summary>
    /// Because the dictionary is keyed by rating, it holds at most one Quest for each
    /// QuestRatingType value.
    /// </summary>
    System.Collections.Generic.Dictionary<Questing.QuestRatingType, Questing.Quest> Quests { get; }

    Questing.Restrictions.QuestRestrictionFactory RestrictionFactory { get; }

    /// <summary>
    /// Returns a list, so one roll can yield more than one ChestReward for a single rating.
    /// </summary>
    System.Collections.Generic.List<Chests.ChestReward> RollReward(Questing.QuestRatingType rating);

    bool AllQuestsCompleted();

    void RerollQuest(Questing.QuestRatingType rating);

    bool CanRerollQuest(Questing.QuestRatingType rating);

    void PurchaseMoreTime();

    int TimeExtensionCost();

    void ForceReset();

    void ForceTutorialQuests();
  }

  public interface RewardService : SharedService
  {
    bool ContainsKey(string key);

    Rewards.Reward Create(string itemType);

    string GetAssetName(string itemType);
  }

  public interface StoreService : SharedService
  {
    void BuySKU(string SKU);

    void BuySKU(string SKU, System.Collections.Generic.List<GameConfig.StoreConfig.BundledItem> bundledItems);

    bool CheckSKU(string sku);

    string LocalizedPriceStringForSKU(string sku);
  }

  public interface TransformService : SharedService
  {
    void Register(UnityEngine.Transform transform, Registry.TransformUsage usage);

    void Unregister(UnityEngine.Transform transform, Registry.TransformUsage usage);

    UnityEngine.Transform Get(Registry.TransformUsage usage);

    /// <summary>
    /// The constraint accepts Transform and its subclasses, such as RectTransform, so callers can
    /// ask for the derived type directly.
    /// </summary>
    T Get<T>(Registry.TransformUsage usage) where T : UnityEngine.Transform;
  }

  public interface TranslationService : SharedService
  {
    string GetTranslationForKey(string key);

    void DebugSetCurrentLocale(string newLocale);

    string CurrentLocale { get; }
  }

  public interface TutorialService : SharedService
  {
    bool TutorialActive { get; }

    System.Collections.Generic.List<FTUE.TutorialConfig.TutorialData> Tutorials { get; }

    /// <summary>
    /// As a HashSet, it holds each ID at most once, and its enumeration order is not guaranteed.
    /// </summary>
    System.Collections.Generic.HashSet<string> ActivesTutorialsID { get; }

    System.Collections.Generic.List<FTUE.TutorialConfig.TutorialData> KidPowerUpsTutorials { get; }

    FTUE.TutorialConfig.TutorialData GetTutorialByID(string key);

    FTUE.TutorialConfig.TutorialData ExistsTutorialInMap(long level);

    long TutorialStep { get; set; }
  }

  public interface UnityAdsService : SharedService
  {
    void ShowAds(string placement, Advertisements.AdvertisementRequest requests);

    void ShowPlacement(string placement);

    bool AdsVideoLaunched { get; }
  }

  public interface UpdateService : SharedService
  {
    /// <summary>
    /// Updates and PersistentUpdates share the UpdateReceiver element type, while late and fixed
    /// updates use their own receiver interfaces.
    /// </summary>
    UpdateReceiverList<UpdateReceiver> Updates { get; }

    UpdateReceiverList<UpdateReceiver> PersistentUpdates { get; }

    UpdateReceiverList<LateUpdateReceiver> LateUpdates { get; }

    UpdateReceiverList<FixedUpdateReceiver> FixedUpdates { get; }
  }

  /// <summary>
  /// The scalar counters and flags have setters, while the nested State objects are get-only, so
  /// this interface does not let callers swap those objects out.
  /// </summary>
  public interface UserStateService : SharedService
  {
    long hasPaid { get; set; }

    long totalPurchases { get; set; }

    float totalGrossRevenue { get; set; }

    long daysSinceLastBankOffer { get; set; }

    long bankOffersShown { get; set; }

    long bankOffersPurchases { get; set; }

    long currentLevel { get; set; }

    long maxLevel { get; set; }

    long maxLevelType { get; set; }

    long maxWorldLevel { get; set; }

    long lastLevelLost { get; set; }

    long ratedAppRetries { get; set; }

    long vipTrophies { get; set; }

    long globalLevels { get; set; }

    float lastSpendValue { get; set; }

    bool attemptGooglePlayLogin { get; set; }

    bool hasConnectedFacebook { get; set; }

    bool hasRatedApp { get; set; }

    bool hasInstalled { get; set; }

    long installedDate { get; set; }

    bool hasRejectedPermissions { get; set; }

    bool normalLoseLevel { get; set; }

    bool sideContentLoseLevel { get; set; }

    long timesShowed { get; set; }

    long lastTimePlayed { get; set; }

    long lastLoginDate { get; set; }

    long dailyLoginDay { get; set; }

    bool hasClaimedCurrentDailyLoginReward { get; set; }

    bool newPVPEvent { get; set; }

    bool newDailyChallengeEvent { get; set; }

    bool newVIPEvent { get; set; }

    bool hasSeenDclPromptPopup { get; set; }

    State.Levels levels { get; }

    State.Settings settings { get; }

    State.Purchasables purchasables { get; }

    State.Tutorials tutorials { get; }

    State.Notifications notifications { get; }

    State.Sessions sessions { get; }

    State.Quests quests { get; }

    State.Social social { get; }

    LiveEvents.State.LiveEventState events { get; }

    State.AdvertisementState advertisement { get; }

    State.PVPState pvp { get; }

    State.VIPState vip { get; }

    State.GlobalLeaderboardState globalLeaderboard { get; }

    State.DailyChallengeState dailyChallengeHandler { get; }

    State.AuxDailyChallengeState dailyChallengeAuxHandler { get; }

    State.BankState bank { get; }

    void Reinitialize();

    bool IsMaxLevelInRange(int lowerBound, int upperBound);

    /// <summary>
    /// Both dates are plain strings, so their format is settled by the implementation and its
    /// callers, not by this signature.
    /// </summary>
    int GetBundleItemPurchaseLimit(string bundleId, string startDate, string endDate);

    void UpdateBundleItemPurchaseLimit(string bundleId, string startDate, string endDate);
  }

  public interface VIPService : SharedService
  {
    string Theme { get; }

    string StageKey { get; }

    int GetWorld { get; }

    bool Enabled { get; }

    bool HasIntermediateRewards { get; }

    int CurrentStage { get; }

    int CurrentThreshold { get; }

    int CurrentThresholdScore { get; }

    int PreviousThresholdScore { get; }

    long TimeRemaining { get; }

    /// <summary>
    /// Keyed by int, so it holds at most one LeaderboardReward per key.
    /// </summary>
    System.Collections.Generic.Dictionary<int, Leaderboard.LeaderboardReward> FinalUserRewards { get; }

    Model.LevelInfo GetNextLevel();

    void CheckIntermediateRewards();

    void CheckFinalRewards();

    void CheckForLeaderboards();

    Leaderboard.LeaderboardData CurrentLeaderboardPositions { get; }

    Leaderboard.LeaderboardEvent Event { get; }

    Leaderboard.LeaderboardUser User { get; }
  }
}
