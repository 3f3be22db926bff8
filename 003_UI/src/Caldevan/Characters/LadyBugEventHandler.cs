/*
 * Makes a bubble act as a ladybug: on start it marks the model as a root of type Ladybug and
 * attaches a view prefab chosen by color. Any snap against it dispatches a pop reaction, as does
 * losing neighbors until no non-ladybug is found. The pop handler plays the trigger and sound held
 * in animToTrigger, so that field is set before each pop reaction is dispatched.
 */
namespace Caldevan.Characters {
	using System.Collections.Generic;
	using UnityEngine;
	using Sound;
	using Graph;
	using Reaction;
	using Registry;
	using Util;

	public sealed class LadyBugEventHandler : MonoBehaviour, Blockade
	{
		private const string TRIGGER_MATCH = "MatchDestroy";
		private const string TRIGGER_NON_MATCH = "NonMatchDestroy";

		[SerializeField] GameObject blueBubblePrefab = null;
		[SerializeField] GameObject greenBubblePrefab = null;
		[SerializeField] GameObject pinkBubblePrefab = null;
		[SerializeField] GameObject purpleBubblePrefab = null;
		[SerializeField] GameObject redBubblePrefab = null;
		[SerializeField] GameObject yellowBubblePrefab = null;

		private bool scanScheduled = false;
		private string animToTrigger = TRIGGER_MATCH;
		private Animator animator;

		public SoundDefinition matchSound;
		public SoundDefinition noMatchSound;
		/// <summary>
		/// Keyed by the two trigger names; animToTrigger only ever holds one of them, so the lookup
		/// in OnPop always finds a sound.
		/// </summary>
		Dictionary<string, SoundDefinition> sfxPar = new Dictionary<string, SoundDefinition> ();

		public Bubble Model { get; set; }
		public BlockadeType BlockadeType { get { return BlockadeType.Input | BlockadeType.EndOfRound; } }

		private void Start()
		{
			sfxPar.Add (TRIGGER_MATCH, matchSound);
			sfxPar.Add (TRIGGER_NON_MATCH, noMatchSound);

			Model = transform.parent.GetComponent<BubbleModelBehaviour> ().Model;
			Model.OnSnap += OnSnap;
			Model.OnPopped += OnPop;
			Model.OnRemoveNeighbor += OnRemoveNeighbor;
			Model.IsRoot = true;
			Model.type = BubbleType.Ladybug;
			CreateView ();
		}

		private void CreateView ()
		{
			GameObject bubblePerfab = null;
			switch (Model.Color)
			{
			case BubbleColor.Blue:
				bubblePerfab = blueBubblePrefab;
				break;
			case BubbleColor.Green:
				bubblePerfab = greenBubblePrefab;
				break;
			case BubbleColor.Pink:
				bubblePerfab = pinkBubblePrefab;
				break;
			case BubbleColor.Purple:
				bubblePerfab = purpleBubblePrefab;
				break;
			case BubbleColor.Red:
				bubblePerfab = redBubblePrefab;
				break;
			case BubbleColor.Yellow:
				bubblePerfab = yellowBubblePrefab;
				break;
			}
			var view = Instantiate (bubblePerfab);
			// With worldPositionStays false the view keeps its prefab local transform, placed
			// relative to the ladybug.
			view.transform.SetParent (transform, false);
			animator = view.GetComponentInChildren<Animator>();
		}

		private void OnSnap(Bubble thisBubble, Bubble collidingBubble)
		{
			// The match animation plays only when the colors agree and CheckForMatches returns
			// true; every other snap still pops, with the non-match animation.
			if (thisBubble.Color == collidingBubble.Color)
			{
				if (thisBubble.CheckForMatches())
				{
					ActiveBubble(TRIGGER_MATCH);
				}
				else
				{
					ActiveBubble(TRIGGER_NON_MATCH);
				}
			}
			else
			{
				ActiveBubble(TRIGGER_NON_MATCH);
			}
		}

		private void ActiveBubble(string anim)
		{
			animToTrigger = anim;
			ReactionEvent.Dispatch(new PopReaction(Model));
		}

		public void OnDestroy()
		{
			if (Model != null)
			{
				Model.OnSnap -= OnSnap;
				Model.OnPopped -= OnPop;
				Model.OnRemoveNeighbor -= OnRemoveNeighbor;
			}
			GlobalState.Blockade.Remove(this);
		}
		private void OnRemoveNeighbor(Bubble neighbor)
		{
			// Several neighbors can go before the next frame; the flag lets only one scan be
			// pending, and dead or invincible ladybugs aren't scanned.
			if(!scanScheduled && Model.State != BubbleState.Dead && ! Model.IsInvincible)
			{
				FrameUtil.OnNextFrame(PerformScanForNonClouds);
				scanScheduled = true;
			}
		}
		private void PerformScanForNonClouds ()
		{

			// The callback sets the result true on reaching any bubble with a neighbor not of type
			// Ladybug; if none is found, the ladybug pops with the non-match animation.
			bool IsAttachedToNonLadybug = GraphSearch.BreadthFirst<Bubble, bool> (Model, false, AttachedToNonLadybug, false);
			if(!IsAttachedToNonLadybug)
			{
				animToTrigger = TRIGGER_NON_MATCH;
				ReactionEvent.Dispatch(new PopReaction(Model));
			}

			// Cleared after the scan so a later neighbor loss can schedule another.
			scanScheduled = false;
		}
		private bool AttachedToNonLadybug (Bubble bubble, ref bool value)
		{
			foreach (var neighbor in bubble.Neighbors)
			{
				if (neighbor.type != BubbleType.Ladybug)
				{
					value = true;
					return false;
				}
			}
			return true;
		}

		private void OnPop(Bubble obj)
		{
			animator.SetTrigger(animToTrigger);
			PlaySoundEvent.Dispatch (sfxPar[animToTrigger]);
		}
	}
}
