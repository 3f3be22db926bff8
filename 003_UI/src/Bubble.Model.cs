using System;
using System.Collections.Generic;
using System.Linq;
using Graph;
using Reaction;
using UnityEngine;

/// <summary>
/// The board model of one bubble: its colour, type and state, the bubbles it is joined to on the
/// hex grid (neighbours, through which it hangs from the ceiling) and the ones it only touches,
/// and the matching, popping and falling rules. Its view is gameObject; the view's
/// BubbleModelBehaviour components listen to the events below. (The enums live in Bubble.cs.)
/// </summary>
public class Bubble : GraphElement<Bubble>
{
    public BubbleType type;
    public BubbleDefinition definition;
    public Ropes.Rope rope;
    public bool leaf;

    /// <summary>
    /// Bubbles near it that it is not joined to (a shot that stopped against it, a swinging rope).
    /// </summary>
    public readonly List<Bubble> touching = new List<Bubble>();

    private readonly List<Bubble> neighbors = new List<Bubble>(6);
    private BubbleColor color;
    private BubbleSubState subState;
    private bool active = true;

    public event Action<Bubble, Bubble> OnSnap;
    public event Action<Bubble> OnPopped;
    public event Action<Bubble> OnDisconnected;
    public event Action<Bubble, bool> OnActivationChanged;
    public event Action<Bubble, BubbleSubState> OnSubStateChanged;
    public event Action<Bubble> OnRopeCollision;
    public event Action<Bubble> OnRemoveNeighbor;

    public Bubble(GameObject view, BubbleType type, BubbleColor color)
    {
        this.gameObject = view;
        this.type = type;
        this.color = color;
        this.State = BubbleState.Alive;
        this.IsMatchable = true;
    }

    public GameObject gameObject { get; private set; }

    /// <summary>
    /// Setting the colour keeps the level's colour totals (of the bubbles on the board) up to date.
    /// </summary>
    public BubbleColor Color
    {
        get { return this.color; }
        set
        {
            LevelState state = Level.levelState;
            if (state != null && this.IsAlive)
            {
                state.ChangeColorCount(this.color, -1);
                state.ChangeColorCount(value, 1);
            }
            this.color = value;
        }
    }

    public BubbleState State { get; set; }

    public BubbleSubState SubState
    {
        get { return this.subState; }
        set
        {
            if (this.subState != value)
            {
                this.subState = value;
                if (this.OnSubStateChanged != null)
                {
                    this.OnSubStateChanged(this, value);
                }
            }
        }
    }

    public bool IsInvincible
    {
        get { return this.subState == BubbleSubState.Invincible; }
    }

    /// <summary>
    /// Whether the bubble is inside the active play area.
    /// </summary>
    public bool Active
    {
        get { return this.active; }
        set
        {
            if (this.active != value)
            {
                this.active = value;
                if (this.OnActivationChanged != null)
                {
                    this.OnActivationChanged(this, value);
                }
            }
        }
    }

    public bool IsMatchable { get; set; }

    public bool IsRoot { get; set; }

    public bool IsRope
    {
        get { return this.rope != null; }
    }

    /// <summary>
    /// A locked bubble (a dice checking the match it rolled into) is still on the board.
    /// </summary>
    public bool IsAlive
    {
        get { return this.State == BubbleState.Alive || this.State == BubbleState.Replaced || this.State == BubbleState.Locked; }
    }

    public uint DistanceFromRoot { get; set; }

    public int EdgeCount
    {
        get { return this.neighbors.Count; }
    }

    public int NumberOfNeighbors
    {
        get { return this.neighbors.Count; }
    }

    public IEnumerable<Bubble> Neighbors
    {
        get { return this.neighbors; }
    }

    public List<Bubble> NeighborList
    {
        get { return this.neighbors; }
    }

    IEnumerable<GraphNode> GraphNode.Neighbors
    {
        get { return this.neighbors.Cast<GraphNode>(); }
    }

    public IEnumerable<GraphNode> Touching
    {
        get { return this.touching.Cast<GraphNode>(); }
    }

    public int CompareTo(GraphNode other)
    {
        return this.DistanceFromRoot.CompareTo(other.DistanceFromRoot);
    }

    public bool CanPathThrough(GraphNode node)
    {
        Bubble other = node as Bubble;
        return other != null && other.IsAlive;
    }

    public bool ContainsNeighbor(Bubble other, bool includeTouching = false)
    {
        return this.neighbors.Contains(other) || (includeTouching && this.touching.Contains(other));
    }

    /// <summary>
    /// Joins the two bubbles both ways.
    /// </summary>
    public void Connect(Bubble other)
    {
        if (other == null || other == this)
        {
            return;
        }
        if (!this.neighbors.Contains(other))
        {
            this.neighbors.Add(other);
        }
        if (!other.neighbors.Contains(this))
        {
            other.neighbors.Add(this);
        }
        this.touching.Remove(other);
        other.touching.Remove(this);
    }

    /// <summary>
    /// A bubble that came to rest against this one: they are joined and OnSnap tells the
    /// components of this bubble which bubble hit it.
    /// </summary>
    public void SnapToBubble(Bubble other)
    {
        this.Connect(other);
        if (this.OnSnap != null)
        {
            this.OnSnap(this, other);
        }
    }

    public void Disconnect(Bubble other)
    {
        if (this.neighbors.Remove(other) && this.OnRemoveNeighbor != null)
        {
            this.OnRemoveNeighbor(other);
        }
        if (other.neighbors.Remove(this) && other.OnRemoveNeighbor != null)
        {
            other.OnRemoveNeighbor(this);
        }
    }

    /// <summary>
    /// Cuts the links to every neighbour that the predicate picks.
    /// </summary>
    public void Disconnect(Predicate<Bubble> which)
    {
        foreach (Bubble other in this.neighbors.Where(b => which(b)).ToList())
        {
            this.Disconnect(other);
        }
    }

    public void DisconnectAll()
    {
        foreach (Bubble other in this.neighbors.ToList())
        {
            this.Disconnect(other);
        }
        foreach (Bubble other in this.touching)
        {
            other.touching.Remove(this);
        }
        this.touching.Clear();
    }

    public void RemoveFromGraph()
    {
        this.DisconnectAll();
        this.State = BubbleState.Dead;
    }

    public void DispatchRopeCollision(Bubble other)
    {
        if (this.OnRopeCollision != null)
        {
            this.OnRopeCollision(other);
        }
    }

    /// <summary>
    /// Two bubbles match when both can match and share a colour (a rainbow shares every colour).
    /// </summary>
    public bool IsMatching(Bubble other)
    {
        return other != null && other != this && this.IsMatchable && other.IsMatchable
            && this.IsAlive && other.IsAlive
            && (this.color & other.color) != BubbleColor.None;
    }

    /// <summary>
    /// The group of joined bubbles of this bubble's colour, itself first. A rainbow shot takes the
    /// colour of the largest group among its neighbours.
    /// </summary>
    public List<Bubble> GetMatchList()
    {
        if (this.color == BubbleColor.Rainbow)
        {
            List<Bubble> best = new List<Bubble> { this };
            foreach (Bubble neighbor in this.neighbors.Where(n => n.IsMatchable && n.IsAlive && n.color != BubbleColor.None && n.color != BubbleColor.Rainbow))
            {
                List<Bubble> group = GetGroup(this, neighbor.color);
                if (group.Count > best.Count)
                {
                    best = group;
                }
            }
            return best;
        }
        return GetGroup(this, this.color);
    }

    private static List<Bubble> GetGroup(Bubble origin, BubbleColor groupColor)
    {
        var result = new List<Bubble>();
        var open = new Queue<Bubble>();
        result.Add(origin);
        open.Enqueue(origin);
        while (open.Count > 0)
        {
            Bubble current = open.Dequeue();
            foreach (Bubble next in current.neighbors)
            {
                if (!result.Contains(next) && next.IsMatchable && next.IsAlive && (next.color & groupColor) != BubbleColor.None)
                {
                    result.Add(next);
                    open.Enqueue(next);
                }
            }
        }
        return result;
    }

    public bool CheckForMatches()
    {
        return this.CheckForMatches(GlobalState.Instance.Config.scoring.minClusterSize);
    }

    /// <summary>
    /// Pops this bubble's colour group when it has at least minimum bubbles; otherwise sends
    /// NoMatchEvent.
    /// </summary>
    public bool CheckForMatches(int minimum)
    {
        List<Bubble> matches;
        return this.CheckForMatchesGumball(out matches, minimum);
    }

    /// <summary>
    /// As CheckForMatches, and gives back the bubbles it pops.
    /// </summary>
    public bool CheckForMatchesGumball(out List<Bubble> matches, int minimum)
    {
        matches = this.GetMatchList();
        if (matches.Count >= minimum)
        {
            foreach (Bubble match in matches)
            {
                BubbleMatchedEvent.Dispatch(match);
            }
            ReactionEvent.Dispatch(new MatchPopReaction(this, matches));
            return true;
        }
        matches = new List<Bubble>();
        NoMatchEvent.Dispatch(this);
        return false;
    }

    /// <summary>
    /// A search strategy for GraphSearch: gathers the bubbles of this bubble's type.
    /// </summary>
    public bool SearchForSameType(Bubble instance, ref List<Bubble> value)
    {
        if (instance.type != this.type || !instance.IsAlive)
        {
            return false;
        }
        value.Add(instance);
        return true;
    }

    /// <summary>
    /// Changes the colour without touching the level's colour totals (a shot bubble that is not on
    /// the board yet).
    /// </summary>
    public void ChangeColorButNotCounts(BubbleColor newColor)
    {
        this.color = newColor;
    }

    /// <summary>
    /// Sets DistanceFromRoot to one more than its nearest neighbour's (0 for a root).
    /// </summary>
    public void MinimizeDistanceFromRoot()
    {
        if (this.IsRoot)
        {
            this.DistanceFromRoot = 0;
            return;
        }
        uint best = uint.MaxValue;
        foreach (Bubble neighbor in this.neighbors)
        {
            if (neighbor.DistanceFromRoot < best)
            {
                best = neighbor.DistanceFromRoot;
            }
        }
        this.DistanceFromRoot = best == uint.MaxValue ? uint.MaxValue : best + 1;
    }

    /// <summary>
    /// Nearest to the root first, so searches for the root try the shortest way first.
    /// </summary>
    public void SortNeighbors()
    {
        this.neighbors.Sort((a, b) => a.DistanceFromRoot.CompareTo(b.DistanceFromRoot));
    }

    /// <summary>
    /// Pops the bubble: its components hear OnPopped, it leaves the graph and its view dies.
    /// </summary>
    public void Pop()
    {
        if (!this.IsAlive)
        {
            return;
        }
        if (this.OnPopped != null)
        {
            this.OnPopped(this);
        }
        this.Remove(BubbleDeathType.Pop);
    }

    /// <summary>
    /// Cuts the bubble loose: it leaves the graph and falls (culled).
    /// </summary>
    public void MakeBubbleFall()
    {
        if (!this.IsAlive)
        {
            return;
        }
        if (this.OnDisconnected != null)
        {
            this.OnDisconnected(this);
        }
        this.Remove(BubbleDeathType.Cull);
    }

    private void Remove(BubbleDeathType deathType)
    {
        this.RemoveFromGraph();
        this.IsRoot = false;
        if (Level.levelState != null)
        {
            Level.levelState.ChangeColorCount(this.color, -1);
            Level.levelState.ChangeTypeCount(this.type, -1);
        }
        BubbleClearedEvent.Dispatch(this, deathType);
        if (this.gameObject != null)
        {
            BaseBubbleDeath.KillBubble(this.gameObject, deathType);
        }
    }
}
