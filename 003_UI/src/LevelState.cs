using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The running state of the level being played: score, shots left, what is left on the board and
/// the goal's progress. HUD text updaters read its fields by name and listen for changes.
/// </summary>
public class LevelState : Observable
{
    public int levelNumber;
    public bool isHardLevel;
    public bool isLegacy;

    public int score;
    public int remainingBubbles;
    public int initialShotCount;
    public int finalBubbleCount;

    /// <summary>
    /// Bubbles of each type and colour on the board, over all puzzles and in the current one.
    /// Every plain colour is listed from the start, at zero while none is on the board (a dice
    /// rolls only to its colours listed above zero).
    /// </summary>
    public Dictionary<BubbleType, int> overallTypeTotals = new Dictionary<BubbleType, int>();
    public Dictionary<BubbleColor, int> currentPuzzleColorTotals = new Dictionary<BubbleColor, int>
    {
        { BubbleColor.Blue, 0 }, { BubbleColor.Red, 0 }, { BubbleColor.Yellow, 0 },
        { BubbleColor.Green, 0 }, { BubbleColor.Purple, 0 }, { BubbleColor.Pink, 0 }
    };

    public int BirdsAmount;
    public int TotalInitialBirds;
    public int redBaronTotalShields;
    public int redBaronShieldsRemaining;

    public int wsExtraBubbles;
    public int oomAdCount;
    public long timesLost;

    /// <summary>
    /// The plain colours still on the board, as a new list each time.
    /// </summary>
    public List<BubbleColor> AvailableColors
    {
        get
        {
            return this.currentPuzzleColorTotals
                .Where(pair => pair.Value > 0 && pair.Key != BubbleColor.None && pair.Key != BubbleColor.Rainbow)
                .Select(pair => pair.Key)
                .ToList();
        }
    }

    public void ChangeColorCount(BubbleColor color, int delta)
    {
        if (color == BubbleColor.None)
        {
            return;
        }
        int count;
        this.currentPuzzleColorTotals.TryGetValue(color, out count);
        count += delta;
        this.currentPuzzleColorTotals[color] = count;
        if (count <= 0 && delta < 0)
        {
            this.currentPuzzleColorTotals[color] = 0;
            ColorEliminatedEvent.Dispatch(color);
        }
    }

    public void ChangeTypeCount(BubbleType type, int delta)
    {
        int count;
        this.overallTypeTotals.TryGetValue(type, out count);
        this.overallTypeTotals[type] = System.Math.Max(0, count + delta);
        this.NotifyListeners();
    }

    public void AddScore(int points)
    {
        this.score += points;
        this.NotifyListeners();
    }

    /// <summary>
    /// One shot used.
    /// </summary>
    public void DecrementRemainingBubbles()
    {
        if (this.remainingBubbles > 0)
        {
            this.remainingBubbles--;
        }
        this.NotifyListeners();
        GlobalState.EventService.Dispatch(new ShotsRemainingEvent(this.remainingBubbles));
    }

    /// <summary>
    /// Keeps the bubbles still on the board when the level ends.
    /// </summary>
    public void RecordFinalBubbleCount()
    {
        this.finalBubbleCount = this.overallTypeTotals
            .Where(pair => pair.Key != BubbleType.Ceiling)
            .Sum(pair => pair.Value);
    }
}
