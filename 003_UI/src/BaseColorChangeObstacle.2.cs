/*
 * Base for obstacle bubbles that cycle colour; subclasses implement SetNextColor and can use the
 * shared animator and ChangeColors trigger name. It reports Input and EndOfRound as its blockade
 * type. It stops listening to its bubble model once the bubble is popped or disconnected, and
 * removes itself from the global blockade when destroyed.
 */
using UnityEngine;
using UnityEngine.Assertions;
using Registry;

public abstract class BaseColorChangeObstacle : BubbleModelBehaviour, Blockade {
    protected const string TRIGGER_NAME = "ChangeColors";

    [SerializeField] protected Animator animator;

    protected BubbleColor color;

    public BlockadeType BlockadeType {
        get {
            return BlockadeType.Input | BlockadeType.EndOfRound;
        }
    }

    public abstract void SetNextColor();

    protected override void AddListeners() {
        Model.OnPopped += OnBreak;
        Model.OnDisconnected += OnBreak;
    }

    protected override void RemoveListeners() {
        Model.OnPopped -= OnBreak;
        Model.OnDisconnected -= OnBreak;
    }

    protected virtual void OnBreak(Bubble bubble) {
        RemoveListeners();
    }

	private void OnDestroy() {
		base.OnDestroy();
    	GlobalState.Blockade.Remove(this);
	}
}
