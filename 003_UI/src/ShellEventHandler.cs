/*
 * Drives a shell bubble that switches between open and closed. When open, the bubble has no
 * substate; when closed, it is Invincible, and the animator's Open flag follows the state. A fire
 * event arms the switch, and the next Shell end-of-round phase flips the state once, plays the
 * matching sound and disarms it.
 */
using UnityEngine;
using Sound;

public class ShellEventHandler : MonoBehaviour
{
	public ShellState initialState;

	[SerializeField]
	private Animator animator;
	[SerializeField]
	private SoundDefinition closeSound;
	[SerializeField]
	private SoundDefinition openSound;

	private ShellState currentState;
	
	public ShellState State
	{
		get;
		set;
	}

	public Bubble Model
	{
		get;
		set;
	}

	private bool canChange;

	public void Start()
	{
		State = initialState;

		// Start needs a BubbleModelBehaviour on the parent transform, and that model is the bubble
		// this shell controls.
		Model = transform.parent.GetComponent<BubbleModelBehaviour>().Model;
		Model.OnPopped += OnPoppedHandler;
		Model.OnDisconnected += OnPoppedHandler;

		GlobalState.EventService.AddEventHandler<BubbleFiringEvent>(OnBubbleFireEvent);
		GlobalState.EventService.AddEventHandler<EndOfRoundPhaseEvent>(OnEndOfRoundPhase);
		
		CheckState();
	}

	public void OnDestroy()
	{
		if (Model != null) {
			Model.OnPopped -= OnPoppedHandler;
			Model.OnDisconnected -= OnPoppedHandler;
		}
		GlobalState.EventService.RemoveEventHandler<BubbleFiringEvent>(OnBubbleFireEvent);
		GlobalState.EventService.RemoveEventHandler<EndOfRoundPhaseEvent>(OnEndOfRoundPhase);
	}

	private void OnBubbleFireEvent()
	{
		canChange = true;
	}

	private void CheckState()
	{
		if (State == ShellState.Open)
		{			
			animator.SetBool("Open", true);
			Model.SubState = BubbleSubState.None;
		}
		else
		{
			animator.SetBool("Open", false);
			Model.SubState = BubbleSubState.Invincible;
		}
	}

	private void OnPoppedHandler(Bubble bubble)
	{
		animator.SetTrigger("Death");
		// Calling OnDestroy here unhooks the model and event handlers at once, so a popped or
		// disconnected bubble stops toggling after its Death animation starts.
		OnDestroy();
	}

	private void OnEndOfRoundPhase(EndOfRoundPhaseEvent gameEvent)
	{
		if (canChange) {
			if (gameEvent.Activity == EndOfRoundActivity.Shell) {
				if (State == ShellState.Open) {
					State = ShellState.Closed;
					PlaySoundEvent.Dispatch (closeSound);
				} else {
					State = ShellState.Open;
					PlaySoundEvent.Dispatch (openSound);
				}
				canChange = false;
				CheckState ();
			}
		}
	}

}
