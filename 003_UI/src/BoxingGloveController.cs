/*
 * Drives a boxing-glove attachment on a bubble. It marks the parent bubble's model unmatchable and
 * spawns a glove view matching the bubble's color. It then waits for the bubble to snap or be
 * popped, which starts the punch. When the punch detector reports a contact, the explosion point
 * is set, an obstacle power-up event is dispatched, the hit is processed and the bubble pops. If
 * the effect ends with no hit, the bubble pops itself. While punching, the object holds an
 * EndOfRound blockade, and it tracks the last fired bubble for snap checks.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BoxingGloveController : BubbleExplode, Registry.Blockade
{

	[SerializeField] private PowerUps.PowerUpComboDefinition smallAreaDefinition;
	[SerializeField] private PowerUps.PowerUpComboDefinition bigAreaDefinition;

	[SerializeField] private GameObject view;

	/// <summary>
	/// Snap partners of these types always shrink the blast to the small area.
	/// </summary>
	[SerializeField] private List<BubbleType> DecreaseBlastRadiusOnSnap;
	/// <summary>
	/// Snap partners of these types shrink the blast only when their color differs from this
	/// bubble's.
	/// </summary>
	[SerializeField] private List<BubbleType> CheckColorOnSnap;
	/// <summary>
	/// Snap partners of these types do not start the punch.
	/// </summary>
	[SerializeField] private List<BubbleType> DontReactOnSnap;
	/// <summary>
	/// Snap partners of these types are popped on contact, in addition to the last fired bubble.
	/// </summary>
	[SerializeField] private List<BubbleType> PopOnSnap;

	/// <summary>
	/// Per-color glove views, chosen by the bubble's color in CreateView.
	/// </summary>
	[SerializeField] private GameObject blueBubblePrefab;
	[SerializeField] private GameObject redBubblePrefab;
	[SerializeField] private GameObject yellowBubblePrefab;
	[SerializeField] private GameObject greenBubblePrefab;
	[SerializeField] private GameObject purpleBubblePrefab;
	[SerializeField] private GameObject pinkBubblePrefab;

	private Bubble model;

	private Rigidbody2D rigidBody2D;
	private CircleCollider2D bubbleCollider;
	private float bubbleColliderRadius;

	/// <summary>
	/// Explosion point written by CalculateExplosionOrigin and returned by GetExplodeOrigin; it is
	/// zero until a hit sets it.
	/// </summary>
	private Vector2 endPosition;
	private BubbleDeath bubbleDeath;

	private BoxingGloveView boxingGloveView;
	private BoxingGlovePunchDetector boxingGlovePunchDetector;

	/// <summary>
	/// Model of the most recently fired bubble; a snap against it pops that bubble.
	/// </summary>
	private Bubble firedBubbleModel;

	/// <summary>
	/// Set when the fist connects. After that, effect end and culling no longer pop or destroy this
	/// object on their own.
	/// </summary>
	private bool hasHit;

	public Registry.BlockadeType BlockadeType {
		get { return Registry.BlockadeType.EndOfRound;}
	}

	/// <summary>
	/// Starts with the big area scan. The body, collider, model and death component are read from
	/// the parent, so this must sit on a child of a bubble.
	/// </summary>
	protected override void Start()
	{
		SetPowerUp (bigAreaDefinition);
		rigidBody2D = transform.parent.GetComponent<Rigidbody2D> ();
		bubbleCollider = transform.parent.GetComponent<CircleCollider2D> ();
		// Cached so the explosion point can be offset by one or two bubble radii.
		bubbleColliderRadius = bubbleCollider.radius;

		model = transform.parent.GetComponent<BubbleAttachments> ().Model;
		model.IsMatchable = false;
		model.OnSnap += OnSnap;
		model.OnPopped += OnPop;
		model.type = BubbleType.BoxingGlove;

		bubbleDeath = transform.parent.GetComponent<BubbleDeath> ();
		bubbleDeath.OnDie += OnDie;
		CreateView ();

        GlobalState.EventService.AddEventHandler<BubbleFiredEvent>(OnBubbleFiredEvent);
	}

	private void CreateView(){
		GameObject viewPrefab = null;
		GameObject boxingGlove = null;

		switch (model.Color) {
		case BubbleColor.Blue:
			viewPrefab = blueBubblePrefab;
			break;
		case BubbleColor.Red:
			viewPrefab = redBubblePrefab;
			break;
		case BubbleColor.Yellow:
			viewPrefab = yellowBubblePrefab;
			break;
		case BubbleColor.Green:
			viewPrefab = greenBubblePrefab;
			break;
		case BubbleColor.Purple:
			viewPrefab = purpleBubblePrefab;
			break;
		case BubbleColor.Pink:
			viewPrefab = pinkBubblePrefab;
			break;
		}

		boxingGlove = GameObject.Instantiate (viewPrefab);
		boxingGloveView = boxingGlove.GetComponent<BoxingGloveView> ();
		boxingGloveView.OnEffectEndedCallback += OnEffectEnded;
		boxingGlovePunchDetector = boxingGlove.GetComponentInChildren<BoxingGlovePunchDetector> ();
		boxingGlovePunchDetector.OnGloveHitCallback += OnGloveHit;

		// Passing false keeps the prefab's local transform values under the view object.
		boxingGlove.transform.SetParent (view.transform,false);
	}

	private void OnEffectEnded()
	{
		#region unsubscribe
		boxingGloveView.OnEffectEndedCallback -= OnEffectEnded;
		#endregion unsubscribe
		// Without a hit the glove still pops its own bubble when the animation ends; after a hit,
		// FinishPop has already done so.
		if (!hasHit) {
			RemoveListeners ();
			PopSelf ();
		}
		GameObject.Destroy (this.gameObject);
	}

	private void SetPowerUp(PowerUps.PowerUpComboDefinition definition){
		// The scan is a lambda, so GetExplodeOrigin is read when the scan runs and picks up the
		// point set by a hit.
		Setup(() => Util.CastingUtil.GetBubblesInScan(GetExplodeOrigin(), definition.PowerUpScanDefinition), definition, new List<PowerUps.PowerUpComboDefinition>());
	}

	protected override void OnDestroy() {
		base.OnDestroy();
		RemoveListeners ();
        GlobalState.Blockade.Remove(this);
    }

	#region subscribable
	private void OnDie(BubbleDeathType bubbleDeathType){
		// On cull the view is hidden. A glove already detached from its bubble without hitting is
		// destroyed here.
		if (bubbleDeathType == BubbleDeathType.Cull) {
			DeactivateView ();
			if (!hasHit && transform.parent == null) {
				GameObject.Destroy (this.gameObject);
			}
		}
	}

	private void OnSnap(Bubble bubble, Bubble collidingBubble = null){
		// A snap with no colliding bubble is ignored.
		if (collidingBubble != null) {
			// Example: when the bubble just fired snaps against this one, it is popped before the
			// punch starts.
			if (collidingBubble == firedBubbleModel || PopOnSnap.Contains (collidingBubble.type)) {
				List<Bubble> bubbleList = new List<Bubble> (1);
				bubbleList.Add (collidingBubble);
				Reaction.ReactionEvent.Dispatch (new Reaction.PopReaction (bubbleList));
			}
			if (!DontReactOnSnap.Contains (collidingBubble.type)) {
				OnSnapOrPop (collidingBubble);
			}
		}
	}

	private bool ShouldReduceBlastRadius(Bubble bubble){
		bool reduceBlastRadius = false;

		if (bubble != null) {
			// Example: with a CheckColorOnSnap type, a Red partner against this Blue bubble gives
			// true, while a Blue partner gives false unless its type is also in
			// DecreaseBlastRadiusOnSnap.
			if (DecreaseBlastRadiusOnSnap.Contains (bubble.type) || (CheckColorOnSnap.Contains (bubble.type) && bubble.Color != model.Color)) {
				reduceBlastRadius = true;
			}
		}
		return reduceBlastRadius;
	}

	private void OnPop(Bubble bubble){
		OnSnapOrPop (bubble);
	}
	#endregion subscribable

	private void OnSnapOrPop(Bubble collidingBubble){
		// Holds the blockade during the punch. Detaching from the bubble keeps this object from
		// being destroyed along with its parent. Unsubscribing stops a second snap or pop from
		// restarting the effects.
		GlobalState.Blockade.Add (this);
		transform.SetParent (null);
		if (model != null) {
			model.OnSnap -= OnSnap;
			model.OnPopped -= OnPop;
			bubbleDeath.OnDie -= OnDie;
		}
		PlayEffects (collidingBubble);
	}

    private void OnBubbleFiredEvent(BubbleFiredEvent bubbleFiredEvent)
    {
        firedBubbleModel = bubbleFiredEvent.bubble.GetComponent<BubbleAttachments>().Model;
    }

	private void PlayEffects(Bubble collidingBubble){
		bool shouldUseSmallExplosion = ShouldReduceBlastRadius (collidingBubble);
		// The bubble body is frozen and its collider disabled, so it neither moves nor collides
		// while the glove plays.
		rigidBody2D.isKinematic = true;
		bubbleCollider.enabled = false;
		// Switches to the small scan before the view plays, so a later hit explodes over the
		// smaller area.
		if (ShouldReduceBlastRadius (collidingBubble)) {
			SetPowerUp (smallAreaDefinition);
		}
		boxingGloveView.PlayEffects (shouldUseSmallExplosion);
	}

	/// <summary>
	/// Invoked by the punch detector. The origin must be computed before FinishPop so the scan
	/// lambda sees the hit point.
	/// </summary>
	public void OnGloveHit(Collider2D collider){
		hasHit = true;
		boxingGloveView.OnGloveHit ();
		CalculateExplosionOrigin (collider);
		FinishPop ();
	}

	private void RemoveListeners(){
		// Guarded by model, which Start assigns together with every subscription removed here.
		if (model != null) {
			model.OnSnap -= OnSnap;
			model.OnPopped -= OnPop;
			bubbleDeath.OnDie -= OnDie;
			boxingGlovePunchDetector.OnGloveHitCallback -= OnGloveHit;
            GlobalState.EventService.RemoveEventHandler<BubbleFiredEvent>(OnBubbleFiredEvent);
        }
	}

	private void StopBoss()
	{
		// Reports this bubble's color and the base's current combo definition, big or small, as an
		// ActivateObstaclePowerUpEvent.
		GlobalState.EventService.Dispatch(new PowerUps.ActivateObstaclePowerUpEvent(model.Color, comboDefinition));
	}

	private void FinishPop(){
		// Listeners are removed first so no snap, pop or death callback re-enters while the hit
		// and self-pop run.
		RemoveListeners ();
		StopBoss ();
		ProcessHit ();
		PopSelf ();
	}

	private void PopSelf(){
		if (model != null) {
			List<Bubble> bubbleList = new List<Bubble> (1);
			bubbleList.Add (model);
			Reaction.ReactionEvent.Dispatch (new Reaction.PopReaction (bubbleList));
		}
	}

	private void CalculateExplosionOrigin(Collider2D targetCollider)
	{
		const float DEG_TO_RAD_RATIO = Mathf.PI / 180.0f;
		// Turns the z rotation into a unit direction; e.g. 90 degrees gives (0, 1).
		float angle = DEG_TO_RAD_RATIO * transform.eulerAngles.z;
		Vector2 direction = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
		Vector2 normalizedDirection = direction.normalized;
		// A target on layer 10 sets the point two radii back from the target's center. Any other
		// contact sets it one radius back from the fist. Example: radius 0.5, facing up, target at
		// (0, 3) gives (0, 2).
		if ( targetCollider.gameObject.layer == 10) {
			endPosition = targetCollider.transform.position;
			endPosition-= normalizedDirection * (2* bubbleColliderRadius);
		} else {
			endPosition = boxingGlovePunchDetector.FistCollider.transform.position;
			endPosition-= normalizedDirection * bubbleColliderRadius;
		}
	}

	public override Vector3 GetExplodeOrigin(){
		return endPosition;
	}

	#region everything related to the view
	/// <summary>
	/// Hides only the view object; the glove components stay alive.
	/// </summary>
	private void DeactivateView(){
		view.SetActive (false);
	}

	#endregion view
}
