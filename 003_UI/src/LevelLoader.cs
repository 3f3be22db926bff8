using System.Collections.Generic;
using System.Linq;
using Model;
using UnityEngine;
using Util;

/// <summary>
/// Builds the board of a level from its data: each bubble of the current puzzle through the
/// bubble factory, a row of ceiling bubbles above them (the roots everything hangs from), and the
/// links between bubbles in neighbouring cells. It also places shots that land on the board.
/// </summary>
public class LevelLoader : MonoBehaviour
{
    /// <summary>
    /// The index of the puzzle on the board (a boss level has several in turn).
    /// </summary>
    public static int currentLevelLoaded;

    [SerializeField]
    protected BubbleFactory bubbleFactory;

    [SerializeField]
    protected Transform bubbleContainer;

    /// <summary>
    /// The bubbles on the board by their cell key (BubbleData.Key).
    /// </summary>
    public readonly Dictionary<int, BubbleData> bubbleMap = new Dictionary<int, BubbleData>();

    private PuzzleConfiguration[] configurations = new PuzzleConfiguration[0];

    public LevelData LevelData { get; set; }

    public int Seed { get; private set; }

    public PuzzleConfiguration CurrentConfiguration
    {
        get { return currentLevelLoaded < this.configurations.Length ? this.configurations[currentLevelLoaded] : null; }
    }

    public PuzzleData CurrentPuzzle
    {
        get { return this.LevelData.Puzzles[currentLevelLoaded]; }
    }

    /// <summary>
    /// The kinds of bubble on the board that are not plain colours.
    /// </summary>
    public IEnumerable<BubbleType> Obstacles
    {
        get
        {
            return this.bubbleMap.Values
                .Select(data => data.Type)
                .Where(type => type != BubbleType.Ceiling && BaseBubbleQueue.ColorOf(type) == BubbleColor.None)
                .Distinct();
        }
    }

    public virtual void LoadLevel(string levelData)
    {
        this.LevelData = LevelData.FromJSON(GlobalState.SceneService != null ? GlobalState.SceneService.LevelNumber : 0, levelData);
        this.GeneratePuzzleConfigurations();
        this.Factory.Configuration = this.CurrentConfiguration;
        this.CreateLevel();
    }

    protected BubbleFactory Factory
    {
        get
        {
            if (this.bubbleFactory == null)
            {
                this.bubbleFactory = BubbleFactory.GetFactory();
            }
            return this.bubbleFactory;
        }
    }

    /// <summary>
    /// One configuration per puzzle, all drawing from one generator seeded for this play.
    /// </summary>
    public void GeneratePuzzleConfigurations()
    {
        currentLevelLoaded = 0;
        this.Seed = Random.Range(0, int.MaxValue);
        var rng = new System.Random(this.Seed);
        this.configurations = this.LevelData.Puzzles.Select((puzzle, index) => new PuzzleConfiguration(puzzle, rng, index == 0)).ToArray();
    }

    public virtual void CreateLevel()
    {
        this.bubbleMap.Clear();
        BubbleFactory factory = this.Factory;
        foreach (BubbleData data in this.CurrentPuzzle.Bubbles)
        {
            this.Place(factory.Create(data), data);
        }

        int numPerRow = GlobalState.Instance.Config.bubbles.numPerRow;
        for (int x = 0; x < numPerRow; x++)
        {
            var ceiling = new BubbleData(x, -1, BubbleType.Ceiling);
            this.Place(factory.Create(ceiling), ceiling);
        }

        foreach (BubbleData data in this.bubbleMap.Values)
        {
            this.ConnectToNeighbors(data);
        }
        UpdateDistances(this.bubbleMap.Values.Select(data => data.model));

        LevelState state = Level.levelState;
        if (state != null)
        {
            foreach (BubbleData data in this.bubbleMap.Values.Where(d => d.Type != BubbleType.Ceiling))
            {
                state.ChangeTypeCount(data.Type, 1);
                state.ChangeColorCount(data.model.Color, 1);
            }
        }
    }

    /// <summary>
    /// Puts a shot that came to rest at the given position into the nearest free cell: its view is
    /// built there, it is joined to the bubbles around it and each of them hears OnSnap. The
    /// caller then checks it for matches.
    /// </summary>
    public Bubble PlaceShot(BubbleType type, Vector3 localPosition)
    {
        int x, y;
        this.GetFreeCell(localPosition, out x, out y);
        var data = new BubbleData(x, y, type);
        this.Place(this.Factory.Create(data), data);
        Bubble model = data.model;
        this.ConnectToNeighbors(data);
        foreach (Bubble neighbor in model.Neighbors.ToList())
        {
            neighbor.SnapToBubble(model);
        }
        model.MinimizeDistanceFromRoot();
        model.SortNeighbors();
        if (Level.levelState != null)
        {
            Level.levelState.ChangeTypeCount(type, 1);
            Level.levelState.ChangeColorCount(model.Color, 1);
        }
        return model;
    }

    /// <summary>
    /// The free cell nearest the position (in the bubble container's space).
    /// </summary>
    public void GetFreeCell(Vector3 localPosition, out int cellX, out int cellY)
    {
        int numPerRow = GlobalState.Instance.Config.bubbles.numPerRow;
        float best = float.MaxValue;
        cellX = 0;
        cellY = 0;
        int approxRow = Mathf.Max(0, Mathf.RoundToInt((BubbleData.GetWorldPosition(0, 0).y - localPosition.y) / MathUtil.GetRowHeight()));
        for (int y = Mathf.Max(0, approxRow - 2); y <= approxRow + 2; y++)
        {
            for (int x = 0; x < numPerRow; x++)
            {
                BubbleData existing;
                if (this.bubbleMap.TryGetValue(BubbleData.GetKey(x, y), out existing) && existing.model != null && existing.model.IsAlive)
                {
                    continue;
                }
                float distance = (BubbleData.GetWorldPosition(x, y) - localPosition).sqrMagnitude;
                if (distance < best)
                {
                    best = distance;
                    cellX = x;
                    cellY = y;
                }
            }
        }
    }

    private void Place(GameObject view, BubbleData data)
    {
        if (this.bubbleContainer != null)
        {
            view.transform.SetParent(this.bubbleContainer, false);
        }
        view.transform.localPosition = data.WorldPosition;
        this.bubbleMap[data.Key] = data;
    }

    private void ConnectToNeighbors(BubbleData data)
    {
        foreach (int key in BubbleData.GetNeighbors(data.X, data.Y))
        {
            BubbleData other;
            if (this.bubbleMap.TryGetValue(key, out other) && other.model != null && other.model.IsAlive
                && !IsExcluded(data, key) && !IsExcluded(other, data.Key)
                && !(data.Type == BubbleType.Ceiling && other.Type == BubbleType.Ceiling))
            {
                data.model.Connect(other.model);
            }
        }
    }

    private static bool IsExcluded(BubbleData data, int key)
    {
        return data.excludedConnections != null && data.excludedConnections.Contains(key);
    }

    /// <summary>
    /// Gives every bubble its distance from the nearest root, nearest neighbours first.
    /// </summary>
    public static void UpdateDistances(IEnumerable<Bubble> bubbles)
    {
        var all = bubbles.ToList();
        var open = new Queue<Bubble>();
        foreach (Bubble bubble in all)
        {
            bubble.DistanceFromRoot = bubble.IsRoot ? 0 : uint.MaxValue;
            if (bubble.IsRoot)
            {
                open.Enqueue(bubble);
            }
        }
        while (open.Count > 0)
        {
            Bubble current = open.Dequeue();
            foreach (Bubble next in current.Neighbors)
            {
                if (next.DistanceFromRoot == uint.MaxValue)
                {
                    next.DistanceFromRoot = current.DistanceFromRoot + 1;
                    open.Enqueue(next);
                }
            }
        }
        foreach (Bubble bubble in all)
        {
            bubble.SortNeighbors();
        }
    }
}
