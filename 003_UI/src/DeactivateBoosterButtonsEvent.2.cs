/*
 * Event with no payload; DisableSelectableWhenInputBlockedBooster sets its booster lock when it
 * arrives.
 */
using Service;

public sealed class DeactivateBoosterButtonsEvent : GameEvent { }
