using System.Collections.Generic;
using Model;
using UnityEngine;

/// <summary>
/// Holds the launcher's bubbles in its queue slots (locations): the first slot is the shooter,
/// the others wait their turn. New bubbles come from the level's queue, one for each shot left.
/// A swap exchanges the shooter with the next bubble.
/// </summary>
public class BubbleDispenser : MonoBehaviour
{
    [SerializeField]
    private List<Transform> locations = new List<Transform>();

    [SerializeField]
    private BaseBubbleQueue queue;

    private readonly List<GameObject> bubbles = new List<GameObject>();

    /// <summary>
    /// Set once a level's queue is in; slots added before wait for it.
    /// </summary>
    private bool started;

    public GameObject Shooter { get { return this.bubbles.Count > 0 ? this.bubbles[0] : null; } }

    public GameObject Next { get { return this.bubbles.Count > 1 ? this.bubbles[1] : null; } }

    protected void Start()
    {
        if (this.queue == null)
        {
            this.queue = GetComponent<BaseBubbleQueue>();
        }
        GlobalState.EventService.AddEventHandler<LevelLoadedEvent>(this.OnLevelLoaded);
        GlobalState.EventService.AddEventHandler<ShotsRemainingEvent>(this.Fill);
    }

    protected void OnDestroy()
    {
        GlobalState.EventService.RemoveEventHandler<LevelLoadedEvent>(this.OnLevelLoaded);
        GlobalState.EventService.RemoveEventHandler<ShotsRemainingEvent>(this.Fill);
    }

    /// <summary>
    /// Adds one more queue slot at the given location.
    /// </summary>
    public void AddLocation(Transform location)
    {
        this.locations.Add(location);
        this.Fill();
    }

    /// <summary>
    /// Starts the launcher on the loaded level's queue.
    /// </summary>
    public void StartQueue(Caldevan.Model.BubbleQueueDefinition definition)
    {
        if (this.queue == null)
        {
            this.queue = GetComponent<BaseBubbleQueue>();
        }
        this.queue.SetDefinition(definition);
        this.started = true;
        foreach (GameObject bubble in this.bubbles)
        {
            Destroy(bubble);
        }
        this.bubbles.Clear();
        this.Fill();
    }

    /// <summary>
    /// The fired shooter leaves the launcher; the next bubble moves up into it.
    /// </summary>
    public void TakeShooter()
    {
        if (this.bubbles.Count == 0)
        {
            return;
        }
        this.bubbles[0].transform.SetParent(null, true);
        this.bubbles.RemoveAt(0);
        GameObject next = this.Shooter;
        this.Fill();
        if (next != null)
        {
            SetShooterBubbleEvent.Dispatch(next);
        }
    }

    /// <summary>
    /// Puts the given bubble (a power-up's shot) in the shooter's place; the shooter goes.
    /// </summary>
    public void ReplaceShooter(GameObject bubble)
    {
        Destroy(this.bubbles[0]);
        this.bubbles[0] = bubble;
        this.Place();
        SetShooterBubbleEvent.Dispatch(bubble);
    }

    /// <summary>
    /// Exchanges the shooter with the next bubble.
    /// </summary>
    public void Swap()
    {
        if (this.bubbles.Count < 2)
        {
            return;
        }
        GameObject shooter = this.bubbles[0];
        this.bubbles[0] = this.bubbles[1];
        this.bubbles[1] = shooter;
        this.Place();
        SwapBubblesEvent.Dispatch();
        SetShooterBubbleEvent.Dispatch(this.bubbles[0]);
    }

    private void OnLevelLoaded()
    {
        LevelLoader loader = FindObjectOfType<LevelLoader>();
        foreach (PuzzleData puzzle in loader.LevelData.Puzzles)
        {
            this.StartQueue(puzzle.Queue);
            break;
        }
    }

    /// <summary>
    /// Fills the empty slots while shots are left, and names the shooter when it changed.
    /// </summary>
    private void Fill()
    {
        if (!this.started)
        {
            return;
        }

        GameObject shooter = this.Shooter;
        int shots = Level.levelState != null ? Level.levelState.remainingBubbles : int.MaxValue;
        while (this.bubbles.Count < this.locations.Count && this.bubbles.Count < shots)
        {
            this.bubbles.Add(this.Create(this.queue.Next()));
        }
        this.Place();

        if (this.Shooter != shooter)
        {
            SetShooterBubbleEvent.Dispatch(this.Shooter);
        }
    }

    private void Place()
    {
        for (int i = 0; i < this.bubbles.Count; i++)
        {
            this.bubbles[i].transform.SetParent(this.locations[i], false);
            this.bubbles[i].transform.localPosition = Vector3.zero;
        }
    }

    private GameObject Create(BubbleType type)
    {
        GameObject bubble = BubbleFactory.GetFactory().Create(new BubbleData(0, 0, type));
        Bubble model = bubble.GetComponent<BubbleModelBehaviour>().Model;
        model.ChangeColorButNotCounts(BaseBubbleQueue.ColorOf(type));
        return bubble;
    }
}
