/*
 * Event that tells booster buttons to become interactable again after being deactivated.
 */
using UI;
using UnityEngine;

public sealed class ActivateBoosterButtonsEvent : GameEvent {}
