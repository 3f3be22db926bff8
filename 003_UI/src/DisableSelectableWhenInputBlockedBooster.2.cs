/*
 * Adds a booster-specific lock on top of the input-blocked selectable behaviour.
 * DeactivateBoosterButtonsEvent sets the lock, so input unblocking leaves the element
 * non-interactable. ActivateBoosterButtonsEvent clears the lock and makes the element interactable
 * right away, whatever SelectableEnabled is.
 */
using UI;
using UnityEngine;
using UnityEngine.UI;

public class DisableSelectableWhenInputBlockedBooster : DisableSelectableWhenInputBlocked {
	private bool blockade;

	public override void Start() {
		base.Start();
		GlobalState.EventService.AddEventHandler<DeactivateBoosterButtonsEvent>(DeactivateButton);
		GlobalState.EventService.AddEventHandler<ActivateBoosterButtonsEvent>(ActivateButton);
	}

	public override void OnInputUnblocked() {
		element.interactable = SelectableEnabled && !blockade;
	}

	private void DeactivateButton() {
		blockade = true;
	}

	private void ActivateButton() {
		blockade = false;
		element.interactable = true;
	}

	public override void OnDestroy() {
		base.OnDestroy();
		GlobalState.EventService.RemoveEventHandler<DeactivateBoosterButtonsEvent>(DeactivateButton);
		GlobalState.EventService.RemoveEventHandler<ActivateBoosterButtonsEvent>(ActivateButton);
	}
}
