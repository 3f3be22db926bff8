/*
 * Dispatches its serialized placement type as a PlacementEvent, either through Trigger or
 * automatically in Start when triggerOnStart is set.
 */
using UnityEngine;
using UnityEngine.Serialization;
using Util;

namespace CRM.Placement 
{

public sealed class PlacementTrigger : MonoBehaviour 
{
	[SerializeField]
	private BasicPlacementType type;

	[SerializeField]
	[FormerlySerializedAs("triggerOnAwake")]
	private bool triggerOnStart;

	public void Start () 
	{
		if (this.triggerOnStart)
		{
			this.Trigger();
		}
	}

	public void Trigger()
	{
		PlacementEvent.Dispatch(this.type);
	}
}

}
