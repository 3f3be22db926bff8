using UnityEngine;

/// <summary>
/// The launcher. A tap on it (the pointer let go within a bubble of it) swaps the shooter with
/// the next bubble, between turns.
/// </summary>
public class ShooterController : MonoBehaviour
{
    [SerializeField]
    private BubbleDispenser dispenser;

    private bool pressed;
    private Vector2 pointer;

    public virtual void Start()
    {
        if (this.dispenser == null)
        {
            this.dispenser = FindObjectOfType<BubbleDispenser>();
        }
    }

    protected void Update()
    {
        if (Input.GetMouseButton(0))
        {
            this.pressed = true;
            this.pointer = Level.MainCamera.ScreenToWorldPoint(Input.mousePosition);
            return;
        }

        if (!this.pressed)
        {
            return;
        }
        this.pressed = false;

        float size = Util.SingletonBehaviour<GlobalState>.Instance.Config.bubbles.size;
        bool blocked = GlobalState.Blockade.InputBlocked || GlobalState.Blockade.TurnActive;
        GameObject shooter = this.dispenser.Shooter;
        if (!blocked && shooter != null && (this.pointer - (Vector2)shooter.transform.position).sqrMagnitude < size * size)
        {
            this.dispenser.Swap();
        }
    }
}
