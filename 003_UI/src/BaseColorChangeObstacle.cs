/*
 * Base for bubble obstacles that change color through the ChangeColors animator trigger. It
 * reports an Input and EndOfRound blockade, stops listening to its bubble model once that bubble
 * pops or disconnects, and removes itself from the global blockade registry when destroyed.
 */
using Registry;
using UnityEngine;

public abstract class BaseColorChangeObstacle : BubbleModelBehaviour, Blockade {

	protected const string TRIGGER_NAME = "ChangeColors";

	[SerializeField]
	protected Animator animator;

	protected BubbleColor color;

	public Registry.BlockadeType BlockadeType { get => Registry.BlockadeType.Input | Registry.BlockadeType.EndOfRound; }

	public abstract void SetNextColor();

	protected override void AddListeners() {
		this.Model.OnPopped += this.OnBreak;
		this.Model.OnDisconnected += this.OnBreak;
	}

	protected override void RemoveListeners() {
		this.Model.OnPopped -= this.OnBreak;
		this.Model.OnDisconnected -= this.OnBreak;
	}

	protected virtual void OnBreak(Bubble bubble) {
		this.RemoveListeners();
	}

	void OnDestroy() {
		base.OnDestroy();
		GlobalState.Blockade.Remove(this);
	}

}
