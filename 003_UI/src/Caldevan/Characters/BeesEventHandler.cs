/*
 * Drives the bees that sit on a bubble: when that bubble pops, the bees move beside the move-count
 * display, block input and round end, and route their particles through a gravity well. The well
 * is the umbrella's if one is active, otherwise the count display's. When the sequence item for
 * this particle listener completes, the object destroys itself; without the umbrella it also
 * spawns angry bees, triggers HitBees and, after a one-second delay, decrements the remaining
 * bubbles.
 */
namespace Caldevan.Characters {
using UnityEngine;
using Registry;
using Reaction;
using Sound;
using UnityCore.VFX;
using Sequence;
using static GameConfig;
using Util;
using UnityEngine.Events;

	public sealed class BeesEventHandler : MonoBehaviour, Blockade
	{
		[SerializeField] GameObject angryBeesPrefab = null;
		[SerializeField] GameObject angryBounce = null;

		[SerializeField] SoundDefinition quietBeeSFX = null;
		[SerializeField] ParticleMutatorListener particleListener = null;

		[SerializeField] UnityEvent OnPop = null;
		[SerializeField] UnityEvent OnStartFly = null;
		public Bubble Model { get; set; }
		private Transform countDisplay;
		private float delayDecrementBubbles = 1f;
		private bool bubbleDead = false;
		GravityWellParticleMutator gravity;
		public BlockadeType BlockadeType {
			get { return BlockadeType.Input | BlockadeType.EndOfRound; }
		}

		public void Start()
		{
			countDisplay = GlobalState.TransformService.Get (TransformUsage.MoveCountDisplay);
			Model = transform.parent.GetComponent<BubbleModelBehaviour> ().Model;
			Model.OnPopped += OnPoppedHandler;
			Model.OnDisconnected += OnDisconnectedHandler;
		}

		public void OnDestroy()
		{
			if (Model != null)
			{
				Model.OnPopped -= OnPoppedHandler;
				Model.OnDisconnected -= OnDisconnectedHandler;
			}
			if (gravity != null)
				gravity.OnParticleDeath -= InstantiateBouncesBees;
			GlobalState.Blockade.Remove (this);
			// Both handlers are removed because which one was added depends on the umbrella branch
			// taken at pop.
			GlobalState.EventService.RemoveEventHandler<SequenceItemCompleteEvent> (OnItemComplete);
			GlobalState.EventService.RemoveEventHandler<SequenceItemCompleteEvent> (OnItemCompleteUmbrella);
		}

		public void StartFly(float startDelay=0f){
			FrameUtil.AfterDelay (startDelay, 
			() => {
				OnStartFly?.Invoke();
			});
		}

		private void OnItemComplete(SequenceItemCompleteEvent eventComplete)
		{
			// Every completed sequence item raises this event, so only the one for this listener's
			// object counts.
			if (particleListener.gameObject == eventComplete.item)
			{
				Instantiate (angryBeesPrefab, countDisplay.position, countDisplay.rotation, countDisplay.transform);
				FrameUtil.AfterDelay (delayDecrementBubbles, () =>
					{
						Level.levelState.DecrementRemainingBubbles ();
					});
				var animator = countDisplay.parent.GetComponent<Animator>();
				animator.SetTrigger("HitBees");
				Destroy (gameObject);
			}
		}
				
		private void OnItemCompleteUmbrella(SequenceItemCompleteEvent eventComplete)
		{
			if (particleListener.gameObject == eventComplete.item)
			{
				gravity.OnParticleDeath -= InstantiateBouncesBees;
				Destroy (gameObject);
			}

		}

		private void OnDisconnectedHandler (Bubble obj)
		{
			// bubbleDead is set on pop, so a disconnect after popping plays no quiet sound.
			if (!bubbleDead)
				PlaySoundEvent.Dispatch (quietBeeSFX);
		}

		private void OnPoppedHandler(Bubble bubble)
		{
			bubbleDead = true;
			// World position is kept so the bees don't jump when they move under the display.
			transform.SetParent (countDisplay.parent, true);
			GlobalState.Blockade.Add (this);
			if (GlobalState.Level.IsUmbrellaActive())
			{
				gravity = GlobalState.TransformService.Get (TransformUsage.Umbrella).GetComponentInChildren<GravityWellParticleMutator>();
				gravity.OnParticleDeath += InstantiateBouncesBees;
				GlobalState.EventService.AddEventHandler<SequenceItemCompleteEvent>(OnItemCompleteUmbrella);
			}
			else
			{
				gravity = countDisplay.GetComponent<GravityWellParticleMutator> ();
				GlobalState.EventService.AddEventHandler<SequenceItemCompleteEvent>(OnItemComplete);
			}
			particleListener.AddMutator(gravity);
			OnPop?.Invoke();
		}

		private void InstantiateBouncesBees(Vector3 pos)
		{
			// Each particle dying in the umbrella's well spawns a bounce effect at its position
			// and dispatches an UmbrellaActiveEvent.
			var angryBounces = Instantiate (angryBounce);
			GlobalState.EventService.Dispatch<UmbrellaActiveEvent> (new UmbrellaActiveEvent ());
			angryBounces.transform.position = pos;
		}
	}
}
