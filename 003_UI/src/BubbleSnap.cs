using System.Collections.Generic;
using Aiming;
using Model;
using UnityEngine;

/// <summary>
/// Sits on a fired bubble. It flies the bubble along the shot's path to the free grid cell where
/// it lands (HitLocation), then snaps it into the board: joined to the bubbles around that cell,
/// settling, its matches checked, settled.
/// </summary>
public class BubbleSnap : MonoBehaviour
{
    /// <summary>
    /// World units a second.
    /// </summary>
    [SerializeField]
    private float speed = 25f;

    /// <summary>
    /// World position of the grid cell the shot lands in.
    /// </summary>
    public Vector3 HitLocation;

    private readonly List<Vector3> points = new List<Vector3>();
    private int nextPoint;
    private int cellX;
    private int cellY;
    private bool snapped;

    /// <summary>
    /// Starts the flight along the traced path.
    /// </summary>
    public void Launch(ShotPath path)
    {
        this.points.Clear();
        this.points.AddRange(path.Points);
        this.nextPoint = 1;
        this.cellX = path.CellX;
        this.cellY = path.CellY;
        this.HitLocation = path.HitLocation;
    }

    protected void Update()
    {
        if (this.snapped)
        {
            return;
        }

        float travel = this.speed * Time.deltaTime;
        Vector3 position = this.transform.position;
        while (travel > 0f && this.nextPoint < this.points.Count)
        {
            Vector3 target = this.points[this.nextPoint];
            float distance = Vector3.Distance(position, target);
            if (distance > travel)
            {
                position = Vector3.MoveTowards(position, target, travel);
                travel = 0f;
            }
            else
            {
                position = target;
                travel -= distance;
                this.nextPoint++;
                // The points between the first and the last are where the shot meets a side wall.
                if (this.nextPoint < this.points.Count)
                {
                    BubbleWallTouchEvent.Dispatch(this.gameObject);
                }
            }
        }
        this.transform.position = position;

        if (this.nextPoint >= this.points.Count)
        {
            this.CompleteSnap();
        }
    }

    /// <summary>
    /// Puts the bubble in the cell nearest where it is and joins it to the board.
    /// </summary>
    public void CompleteSnap()
    {
        if (this.snapped)
        {
            return;
        }
        this.snapped = true;

        if (this.points.Count == 0)
        {
            // Snapped before a flight (a bubble broken off in flight): the cell under it.
            ShotPath.WorldToCell(this.transform.position, out this.cellX, out this.cellY);
            this.HitLocation = BubbleData.GetWorldPosition(this.cellX, this.cellY);
        }

        this.transform.position = this.HitLocation;
        Bubble model = this.GetComponent<BubbleModelBehaviour>().Model;
        LevelLoader loader = FindObjectOfType<LevelLoader>();
        this.transform.SetParent(loader.transform, true);
        AddToBoard(loader, model, this.cellX, this.cellY);

        var events = GlobalState.EventService;
        events.Dispatch(new BubbleSettlingEvent { shooter = this.gameObject });
        if (model.IsAlive)
        {
            model.CheckForMatches();
        }
        events.Dispatch(new BubbleSettledEvent { shooter = this.gameObject });

        Destroy(this);
    }

    /// <summary>
    /// Enters the bubble in the loader's map at the cell and joins it to the bubbles around it;
    /// a bubble in the top row hangs from the ceiling.
    /// </summary>
    private static void AddToBoard(LevelLoader loader, Bubble model, int x, int y)
    {
        var data = new BubbleData(x, y, model.type);
        data.model = model;
        loader.bubbleMap[data.Key] = data;

        model.IsRoot = y == 0;
        if (Level.levelState != null)
        {
            Level.levelState.ChangeColorCount(model.Color, 1);
            Level.levelState.ChangeTypeCount(model.type, 1);
        }

        foreach (int key in data.GetNeighbors())
        {
            BubbleData neighbor;
            if (loader.bubbleMap.TryGetValue(key, out neighbor) && neighbor.model != null && neighbor.model.IsAlive
                && IsNeighborCell(neighbor, x, y))
            {
                neighbor.model.SnapToBubble(model);
            }
        }
        model.MinimizeDistanceFromRoot();
    }

    /// <summary>
    /// Keys of columns off the grid alias other cells, so the neighbour is checked by its place.
    /// </summary>
    private static bool IsNeighborCell(BubbleData neighbor, int x, int y)
    {
        return Mathf.Abs(neighbor.Y - y) <= 1 && Mathf.Abs(neighbor.X - x) <= 1;
    }
}
