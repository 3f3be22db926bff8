/*
 * Numbers every popup kind with an explicit value, so reordering the members changes none of them.
 * A cast from an unlisted number is legal: (PopupType)39 compiles but matches no name, so
 * Enum.IsDefined returns false for it.
 */
namespace UI.Popup
{
  public enum PopupType
  {
    /// <summary>
    /// This is the only negative member, so it sorts below every other value.
    /// </summary>
    UserTamperingClockPopup = -1,
    /// <summary>
    /// Generic is 0, so default(PopupType) and any unassigned field hold Generic, not None.
    /// </summary>
    Generic = 0,
    PreLevel = 1,
    Settings = 2,
    OutOfMoves = 3,
    WinLevel = 4,
    LoseLevel = 5,
    QuitLevel = 6,
    OutOfHearts = 7,
    PreBossLevel = 8,
    WinBossLevel = 9,
    LoseBossLevel = 10,
    EndOfContent = 11,
    Debug = 12,
    DebugLevel = 13,
    FillPower = 14,
    DefaultStore = 15,
    WebView = 16,
    PreRopeLevel = 17,
    WinRopeLevel = 18,
    LoseRopeLevel = 19,
    Pause = 20,
    MapOverview = 21,
    AskFriendsForHearts = 22,
    FullHearts = 23,
    AskOrSendHearts = 24,
    SendHearts = 25,
    Mail = 26,
    MailEmpty = 27,
    InviteFriends = 28,
    PurchaseBooster = 29,
    Quests = 30,
    ActivateBooster = 31,
    QuestsReward = 32,
    Reward = 33,
    Collectables = 34,
    CollectablesClaim = 35,
    GoldenHeartInfo = 36,
    QuestsInfo = 37,
    OutOfMovesV2 = 38,
    /// <summary>
    /// The numbering has gaps, such as 39, 41 to 49 and 83 to 89. C# also accepts a repeated number
    /// without error, which would make two names equal, so a new member needs a number no other
    /// member uses.
    /// </summary>
    Message = 40,
    FBLoggingIn = 50,
    FBConnect = 51,
    FBReconnect = 52,
    FBSuccess = 53,
    KoreanTOS = 55,
    GDPR = 56,
    LiveEvent = 60,
    GlobalLiveEvent = 61,
    SideContentLiveEvent = 62,
    UnlimitedLivesEvent = 63,
    WinStreakInfo = 64,
    WinStreakEvent = 65,
    DebugPVP = 70,
    PVPIntro = 71,
    PVPMatchingPlayers = 72,
    PVPLeaderboard = 73,
    PVPRewardsTable = 74,
    SideContentLangersLiveEvent = 75,
    PopBubblesEvent = 76,
    GlobalPopBubblesEvent = 77,
    FourthOfJulyEvent = 78,
    SideContentClaimRewards = 79,
    Help = 80,
    RateUs = 81,
    GenericLoading = 82,
    LevelUpChallengeEvent = 90,
    LevelUpChallengeRewardDetail = 91,
    LevelUpChallengeRewardClaim = 92,
    LevelUpChallengeRewardClaimed = 93,
    DailyLoginPopup = 99,
    DailyChallengeIntro = 100,
    DailyChallengeEvent = 101,
    DailyChallengePreLevel = 102,
    DailyChallengeQuitLevel = 103,
    DailyChallengeOutOfMoves = 104,
    DailyChallengeLevelCompleted = 105,
    DailyChallengeLunchBreak = 106,
    DailyChallengeLost = 107,
    DailyChallengeCalculateRewards = 108,
    LiveEventMenu = 109,
    EventIntroDailyChallenge = 110,
    EventIntroLangers = 111,
    EventIntroPopCup = 113,
    EventIntroPtBGreen = 114,
    EventIntroPtBGreenTogether = 115,
    EventIntroPtBPink = 116,
    EventIntroPtBPinkTogether = 117,
    EventIntroPtBRed = 118,
    EventIntroPtBRedTogether = 119,
    EventIntroSaveTheBirds = 120,
    EventIntroSaveTheBirdsTogether = 121,
    EventIntroWinStreak = 122,
    EventIntroPvp = 123,
    EventIntroVIP = 124,
    EventIntroLevelUpChallenge = 125,
    EventIntroPtBYellow = 127,
    EventIntroPtBYellowTogether = 128,
    EventIntroPtBBlue = 129,
    PiggyBankInfoPopup = 130,
    PiggyBankIntroPopup = 131,
    PiggyBankEventPopup = 132,
    PiggyBankWinPopup = 133,
    EventIntroPtBBlueTogether = 134,
    EventIntroPtBPurple = 135,
    EventIntroPtBPurpleTogether = 136,
    EventIntroPtBRedJuly = 137,
    EventIntroPtBRedJulyTogether = 138,
    /// <summary>
    /// BoosterHints is listed out of numeric order but fills 126, between 125 and 127; where a
    /// member is listed has no effect on its value.
    /// </summary>
    BoosterHints = 126,
    /// <summary>
    /// VIP popup types start at 200, and leaderboard types start at 250.
    /// </summary>
    VIPIntro = 200,
    VIPEvent = 201,
    VIPPreLevel = 202,
    VIPLeaderboard = 203,
    GlobalLeaderboard = 250,
    LeaderboardReward = 251,
    /// <summary>
    /// None is 1000, which is greater than every other member.
    /// </summary>
    None = 1000,
  }
}
