/*
 * Event with no payload; DisableSelectableWhenInputBlockedBooster clears its booster lock when it
 * arrives.
 */
using Service;

public sealed class ActivateBoosterButtonsEvent : GameEvent { }
