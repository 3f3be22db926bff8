/*
 * Booster-button variant of the input-blocked selectable. DeactivateBoosterButtonsEvent sets a
 * flag that keeps the button non-interactable on the next input unblock, without changing it right
 * away. ActivateBoosterButtonsEvent clears the flag and makes the button interactable at once,
 * whether or not it is selectable-enabled and whether or not input is blocked.
 */
using UI;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Util;

public class DisableSelectableWhenInputBlockedBooster : DisableSelectableWhenInputBlocked  {

    bool blockade;

    public override void Start() {
        base.Start();
        GlobalState.EventService.AddEventHandler<DeactivateBoosterButtonsEvent>(this.DeactivateButton);
        GlobalState.EventService.AddEventHandler<ActivateBoosterButtonsEvent>(this.ActivateButton);
        
    }

    public override void OnInputUnblocked() {
        this.element.interactable = this.SelectableEnabled && !this.blockade;
    }
    
    void DeactivateButton() => this.blockade = true;
    void ActivateButton() {
        this.blockade = false;
        this.element.interactable = true;
    }

    public override void OnDestroy() {
        base.OnDestroy();
        GlobalState.EventService.RemoveEventHandler<DeactivateBoosterButtonsEvent>(this.DeactivateButton);
        GlobalState.EventService.RemoveEventHandler<ActivateBoosterButtonsEvent>(this.ActivateButton);
    }
}
