/*
 * Game event carrying the WoodstockEventHandler to register as a rescue target.
 */
using UnityEngine;
using Caldevan.Characters;

public class RegisterRescueTargetEvent : GameEvent 
{
	public WoodstockEventHandler target;
    public RegisterRescueTargetEvent(WoodstockEventHandler target)
    {
        this.target = target;
    }
}
