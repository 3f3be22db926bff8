using UnityEngine;

/// <summary>
/// Plays the level animator's end-of-round states once the board has settled after a shot and the
/// round goes on: the end-of-round trigger (its activities), then the done state, each left when
/// it sets the animator's "Advance" trigger; then the next bubble is ready.
/// </summary>
public class EndOfRoundSequence : MonoBehaviour
{
    private const string ADVANCE = "Advance";

    /// <summary>
    /// The states in the order the animator enters them.
    /// </summary>
    [SerializeField]
    private StateMachineBehaviour[] states;

    private Animator animator;

    private int state = -1;

    protected void Awake()
    {
        this.animator = this.GetComponent<Animator>();
        if (this.animator == null)
        {
            this.animator = this.gameObject.AddComponent<Animator>();
        }
        if (this.states == null || this.states.Length == 0)
        {
            this.states = new StateMachineBehaviour[]
            {
                Resources.Load<EndOfRoundTrigger>("Level/EndOfRoundTrigger"),
                ScriptableObject.CreateInstance<EndOfRoundDone>()
            };
        }
    }

    /// <summary>
    /// Starts the end of the round, unless it is already under way.
    /// </summary>
    public void Begin()
    {
        if (this.state < 0)
        {
            this.Enter(0);
        }
    }

    protected void Update()
    {
        if (this.state >= 0 && this.animator.GetBool(ADVANCE))
        {
            this.animator.ResetTrigger(ADVANCE);
            this.Enter(this.state + 1);
        }
    }

    private void Enter(int index)
    {
        if (index >= this.states.Length)
        {
            this.state = -1;
            GlobalState.EventService.Dispatch(new ReadyForNextBubbleEvent());
            return;
        }
        this.state = index;
        this.states[index].OnStateEnter(this.animator, default(AnimatorStateInfo), 0);
    }
}
