using System;
using System.Collections.Generic;
using System.Linq;
using Event;
using Goal;
using Model;
using Modifiers;
using Sequence;
using UnityEngine;

/// <summary>
/// The Level scene's core. On start it builds the board of the level the scene service holds,
/// creates the level state and the goal, and then follows the round: each shot fired uses a move,
/// bubbles cleared score, and when the board has settled the goal met wins and no moves left
/// loses.
/// </summary>
public class Level : MonoBehaviour
{
    /// <summary>
    /// The state of the level being played.
    /// </summary>
    public static LevelState levelState;

    private static Camera mainCamera;

    [SerializeField]
    private Camera levelCamera;

    [SerializeField]
    private LevelLoader loader;

    [SerializeField]
    private WinLevel winSequence;

    [SerializeField]
    private LoseLevel loseSequence;

    [SerializeField]
    private EndOfRoundSequence endOfRound;

    private readonly List<LevelModifier> modifiers = new List<LevelModifier>();

    private bool ended;

    /// <summary>
    /// Set when the level's first shot took a heart, which a win gives back.
    /// </summary>
    private bool heartTaken;

    public static Camera MainCamera
    {
        get
        {
            if (mainCamera == null)
            {
                mainCamera = Camera.main;
            }
            return mainCamera;
        }
    }

    public LevelLoader Loader
    {
        get { return this.loader; }
    }

    public LevelGoal Goal { get; private set; }

    protected void Awake()
    {
        if (this.levelCamera != null)
        {
            mainCamera = this.levelCamera;
        }
        if (this.loader == null)
        {
            this.loader = this.GetComponent<LevelLoader>();
            if (this.loader == null)
            {
                this.loader = this.gameObject.AddComponent<LevelLoader>();
            }
        }
        if (this.endOfRound == null)
        {
            this.endOfRound = this.GetComponent<EndOfRoundSequence>();
            if (this.endOfRound == null)
            {
                this.endOfRound = this.gameObject.AddComponent<EndOfRoundSequence>();
            }
        }
        GlobalState.Instance.Services.SetInstance<Level>(this);
        levelState = new LevelState();
    }

    protected void Start()
    {
        Service.EventService events = GlobalState.EventService;
        events.AddEventHandler<BubbleFiredEvent>(this.OnBubbleFired);
        events.AddEventHandler<BubbleScoreEvent>(this.OnBubbleScore);
        events.AddEventHandler<ReactionsFinishedEvent>(this.OnReactionsFinished);
        events.AddEventHandler<TransitionToReturnSceneEvent>(this.OnTransitionToReturnScene);
        events.AddEventHandler<PurchasedExtraMovesEvent>(this.OnPurchasedExtraMoves);
        events.AddEventHandler<LoseLevelImmediatelyEvent>(this.LoseNow);
        events.Dispatch(new TransitionToLevelEvent());
        this.Load(GlobalState.SceneService.LevelNumber, GlobalState.SceneService.NextLevelData);
        // The intro ends once the board's objects have started (a frame after the load).
        bool boss = this.loader.LevelData.Type == LevelType.Boss;
        Util.FrameUtil.OnNextFrame(() => GlobalState.EventService.Dispatch(new LevelIntroCompleteEvent { bossLevel = boss }));
    }

    protected void OnDestroy()
    {
        if (ReferenceEquals(GlobalState.Instance.Services.Get<Level>(), this))
        {
            GlobalState.Instance.Services.SetInstance<Level>(null);
        }
        Service.EventService events = GlobalState.EventService;
        events.RemoveEventHandler<BubbleFiredEvent>(this.OnBubbleFired);
        events.RemoveEventHandler<BubbleScoreEvent>(this.OnBubbleScore);
        events.RemoveEventHandler<ReactionsFinishedEvent>(this.OnReactionsFinished);
        events.RemoveEventHandler<TransitionToReturnSceneEvent>(this.OnTransitionToReturnScene);
        events.RemoveEventHandler<PurchasedExtraMovesEvent>(this.OnPurchasedExtraMoves);
        events.RemoveEventHandler<LoseLevelImmediatelyEvent>(this.LoseNow);
    }

    /// <summary>
    /// Leaves the level for the scene it was entered from (e.g. the editor's test play).
    /// </summary>
    private void OnTransitionToReturnScene()
    {
        Service.SceneService scenes = GlobalState.SceneService;
        scenes.TransitionToScene(string.IsNullOrEmpty(scenes.ReturnScene) ? "Scenes/Map" : scenes.ReturnScene);
    }

    /// <summary>
    /// Builds the board and the goal of the level from its JSON.
    /// </summary>
    public void Load(int number, string json)
    {
        GlobalState.EventService.Dispatch(new PreLevelLoadedEvent(number));
        this.loader.LoadLevel(json);
        LevelData data = this.loader.LevelData;
        PuzzleData puzzle = this.loader.CurrentPuzzle;

        levelState.levelNumber = number;
        LogHelper.LogCurrentLevel(number, data.GUID);
        levelState.isHardLevel = data.IsHardLevel;
        levelState.initialShotCount = data.Moves > 0 ? data.Moves : puzzle.Queue.buckets.Sum(bucket => bucket.length);
        levelState.remainingBubbles = levelState.initialShotCount;
        levelState.timesLost = GlobalState.User != null ? GlobalState.User.levels[number].timesLost : 0;

        foreach (LevelModifierData modifier in data.Modifiers)
        {
            this.AddModifier(modifier.Type, modifier.Data);
        }
        // The boosters chosen in the pre-level popup start the level with their modifiers on.
        foreach (Model.Boosters.BoosterType booster in GlobalState.SceneService.PreLevelBoosters)
        {
            this.AddModifier(PreLevelModifier(booster));
        }

        this.Goal = CreateGoal(data.Type);
        this.Goal.Initialize(data);
        GlobalState.EventService.Dispatch(new GoalCreatedEvent(this.Goal));
        levelState.NotifyListeners();
        GlobalState.EventService.Dispatch(new LevelLoadedEvent(number));
    }

    private static LevelGoal CreateGoal(LevelType type)
    {
        if (type == LevelType.Rope)
        {
            return new Caldevan.Model.Goal.RopeModeGoal();
        }
        if (type == LevelType.Boss)
        {
            return new BossModeGoal();
        }
        return new RescueTargetGoal();
    }

    /// <summary>
    /// Starts the level modifier bound to the type (see LevelModifierAttribute).
    /// </summary>
    public void AddModifier(LevelModifierType type, string data = null)
    {
        LevelModifier modifier = Modifiers.BubbleModifierFactory.CreateLevelModifier(type, data);
        if (modifier == null)
        {
            return;
        }
        this.modifiers.Add(modifier);
        GlobalState.EventService.Dispatch(new AddLevelModifierEvent(type, data));
    }

    /// <summary>
    /// The level modifier a pre-level booster stands for (None for the boosters used in the level).
    /// </summary>
    private static LevelModifierType PreLevelModifier(Model.Boosters.BoosterType booster)
    {
        return booster == Model.Boosters.BoosterType.SuperAim ? LevelModifierType.ExtendedAimline
            : booster == Model.Boosters.BoosterType.SuperSwap ? LevelModifierType.ExtendedQueue
            : booster == Model.Boosters.BoosterType.Umbrella ? LevelModifierType.Umbrella : LevelModifierType.None;
    }

    public IList<LevelModifier> GetActiveModifiers()
    {
        return this.modifiers;
    }

    public bool IsUmbrellaActive()
    {
        return this.modifiers.Any(modifier => modifier is UmbrellaModifier);
    }

    /// <summary>
    /// The first shot of the level takes a heart (none while lives cannot be lost).
    /// </summary>
    private void OnBubbleFired()
    {
        if (levelState.remainingBubbles == levelState.initialShotCount && !this.heartTaken && GlobalState.User != null)
        {
            State.Hearts hearts = GlobalState.User.purchasables.hearts;
            long before = hearts.quantity;
            hearts.quantity = before - 1;
            this.heartTaken = hearts.quantity < before;
        }
        levelState.DecrementRemainingBubbles();
    }

    private void OnBubbleScore(BubbleScoreEvent gameEvent)
    {
        levelState.AddScore(gameEvent.score);
    }

    /// <summary>
    /// Moves bought (coins or an ad) after running out: quantity 0 means the configured award.
    /// </summary>
    private void OnPurchasedExtraMoves(PurchasedExtraMovesEvent gameEvent)
    {
        levelState.remainingBubbles += gameEvent.quantity > 0 ? gameEvent.quantity : GlobalState.Instance.Config.purchasables.boughtMovesAwarded;
        levelState.NotifyListeners();
        GlobalState.EventService.Dispatch(new ShotsRemainingEvent(levelState.remainingBubbles));
        this.ended = false;
        this.endOfRound.Begin();
    }

    /// <summary>
    /// When the board has settled after a shot, the goal met wins; with no moves left the
    /// out-of-moves popup offers more, and closing it without them loses; else the round ends and
    /// the next bubble gets ready. A daily challenge level ends in its own popups instead, which
    /// send the play's result.
    /// </summary>
    private void OnReactionsFinished()
    {
        if (this.ended)
        {
            return;
        }
        bool won = this.Goal != null && this.Goal.Complete;
        bool outOfMoves = levelState.remainingBubbles <= 0;
        if (GlobalState.DailyChallengeService.IsPlayingDailyChallenge && (won || outOfMoves))
        {
            this.ended = true;
            UI.Popup.PopupType type = outOfMoves ? UI.Popup.PopupType.DailyChallengeOutOfMoves : UI.Popup.PopupType.DailyChallengeLevelCompleted;
            GlobalState.PopupService.Enqueue(new UI.Popup.GenericPopupConfig { Type = type });
        }
        else if (won)
        {
            this.ended = true;
            if (this.heartTaken)
            {
                GlobalState.User.purchasables.hearts.quantity += 1;
            }
            WinLevel sequence = this.winSequence != null ? this.winSequence : FindObjectOfType<WinLevel>();
            sequence.Begin(levelState);
        }
        else if (outOfMoves)
        {
            this.ended = true;
            int cost = GlobalState.Instance.Config.purchasables.movesBuyCost;
            var offer = new UI.Popup.OutOfMovesPopupConfig(cost, 0f, cost, null, 0) { Type = UI.Popup.PopupType.OutOfMoves };
            offer.closeActions.Add(this.LoseIfNoMoves);
            GlobalState.PopupService.Enqueue(offer);
            GlobalState.EventService.Dispatch(new FTUE.OutOfMovesEvent());
        }
        else
        {
            this.endOfRound.Begin();
        }
    }

    private void LoseIfNoMoves()
    {
        if (levelState.remainingBubbles <= 0)
        {
            this.LoseNow();
        }
    }

    /// <summary>
    /// The level is lost (no moves left, or the player quits it).
    /// </summary>
    private void LoseNow()
    {
        this.ended = true;
        LoseLevel sequence = this.loseSequence != null ? this.loseSequence : FindObjectOfType<LoseLevel>();
        sequence.Begin(levelState);
    }
}
