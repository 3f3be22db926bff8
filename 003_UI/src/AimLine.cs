using System;
using System.Collections.Generic;
using Aiming;
using UnityEngine;

/// <summary>
/// Aims the shooter bubble from the player's pointer and fires it. While the pointer is held above
/// the launcher, the line follows it and shows the shot's path off the side walls; letting go
/// fires the bubble along that path to the free cell where it lands.
/// </summary>
public class AimLine : MonoBehaviour
{
    /// <summary>
    /// The lowest aim allowed: the shot must climb at least this much per unit across.
    /// </summary>
    private const float MIN_AIM_SLOPE = 0.1f;

    /// <summary>
    /// Raised when a bubble is fired, with the aimed position.
    /// </summary>
    public event Action<Vector2, AimLine> Fire;

    /// <summary>
    /// The bubble in the launcher, set by SetShooterBubbleEvent.
    /// </summary>
    public GameObject shooterBubble;

    /// <summary>
    /// With the fireworks booster on, the shot blasts where it touches instead of snapping.
    /// </summary>
    public bool isFireworkActive;

    [SerializeField]
    private BubbleDispenser dispenser;

    /// <summary>
    /// Shown length of the line, in world units; the extended aim line multiplies it.
    /// </summary>
    [SerializeField]
    private float length = 4f;

    private float lengthMultiplier = 1f;

    private bool aiming;
    private Vector2 aimPosition;

    /// <summary>
    /// The path the shot would take now (empty when not aiming).
    /// </summary>
    public ShotPath Path { get; private set; }

    /// <summary>
    /// The colours the line is drawn in: the shooter's colour, or a shot modifier's (rainbow).
    /// </summary>
    public Color[] Colors { get; private set; }

    /// <summary>
    /// How far along the path the line is shown.
    /// </summary>
    public float ShownLength { get { return this.length * this.lengthMultiplier; } }

    protected void Start()
    {
        if (this.dispenser == null)
        {
            this.dispenser = FindObjectOfType<BubbleDispenser>();
        }

        GlobalState.EventService.AddEventHandler<SetShooterBubbleEvent>(this.OnSetShooterBubble);
        GlobalState.EventService.AddEventHandler<AddShotModifierEvent>(this.OnAddShotModifier);
        GlobalState.EventService.AddEventHandler<RemoveShotModifierEvent>(this.OnRemoveShotModifier);
    }

    protected void OnDestroy()
    {
        GlobalState.EventService.RemoveEventHandler<SetShooterBubbleEvent>(this.OnSetShooterBubble);
        GlobalState.EventService.RemoveEventHandler<AddShotModifierEvent>(this.OnAddShotModifier);
        GlobalState.EventService.RemoveEventHandler<RemoveShotModifierEvent>(this.OnRemoveShotModifier);
    }

    /// <summary>
    /// Lengthens the shown line by the given factor (the extended aim line booster).
    /// </summary>
    public void ModifyAimline(float extended)
    {
        this.lengthMultiplier = extended;
    }

    protected void Update()
    {
        bool held = Input.GetMouseButton(0);
        bool blocked = GlobalState.Blockade.InputBlocked || GlobalState.Blockade.TurnActive || this.shooterBubble == null;

        if (held && !blocked)
        {
            Vector3 pointer = Level.MainCamera.ScreenToWorldPoint(Input.mousePosition);
            this.Aim(pointer);
        }
        else if (this.aiming)
        {
            this.StopAiming();
            if (!held && !blocked)
            {
                this.FireShooter();
            }
        }
    }

    /// <summary>
    /// Points the line at a world position; a position too low stops aiming.
    /// </summary>
    private void Aim(Vector2 target)
    {
        Vector2 origin = this.shooterBubble.transform.position;
        Vector2 direction = target - origin;
        // A press on the launcher itself is a swap (ShooterController), not an aim.
        float size = Util.SingletonBehaviour<GlobalState>.Instance.Config.bubbles.size;
        if (direction.y < MIN_AIM_SLOPE * Mathf.Abs(direction.x) || direction.sqrMagnitude < size * size)
        {
            if (this.aiming)
            {
                this.StopAiming();
            }
            return;
        }

        if (!this.aiming)
        {
            this.aiming = true;
            StartAimingEvent.Dispatch();
        }

        this.aimPosition = target;
        this.Path = ShotPath.Trace(origin, direction, ShotPath.Occupancy(FindObjectOfType<LevelLoader>()));
        Vector3 end = this.Path.Points[this.Path.Points.Count - 1];
        AimPositionEvent.Dispatch(end, this.gameObject, !this.isFireworkActive);
    }

    private void StopAiming()
    {
        this.aiming = false;
        StopAimingEvent.Dispatch();
    }

    /// <summary>
    /// Sends the shooter bubble along the current path.
    /// </summary>
    private void FireShooter()
    {
        if (this.Path == null || !this.Path.HasCell)
        {
            return;
        }

        GameObject bubble = this.shooterBubble;
        ShotPath path = this.Path;
        this.Path = null;

        GlobalState.EventService.Dispatch(new BubbleFiringEvent(bubble));
        if (this.Fire != null)
        {
            this.Fire(this.aimPosition, this);
        }

        this.shooterBubble = null;
        BubbleSnap snap = bubble.AddComponent<BubbleSnap>();
        snap.Launch(path);

        // The fired event uses the move first, so the launcher refills for the shots left.
        GlobalState.EventService.Dispatch(new BubbleFiredEvent(bubble));
        this.dispenser.TakeShooter();
    }

    private void OnSetShooterBubble(SetShooterBubbleEvent gameEvent)
    {
        this.shooterBubble = gameEvent.bubble;
        this.ShowShooterColor();
    }

    private void OnAddShotModifier(AddShotModifierEvent gameEvent)
    {
        if (gameEvent.colors != null && gameEvent.colors.Length > 0)
        {
            this.Colors = gameEvent.colors;
        }
    }

    private void OnRemoveShotModifier(RemoveShotModifierEvent gameEvent)
    {
        this.ShowShooterColor();
    }

    private void ShowShooterColor()
    {
        BubbleModelBehaviour view = this.shooterBubble != null ? this.shooterBubble.GetComponent<BubbleModelBehaviour>() : null;
        if (view != null && view.Model != null && view.Model.definition != null)
        {
            this.Colors = new[] { view.Model.definition.BaseColor };
        }
    }
}
