/*
 * Pooled events that carry a RopeJoint. StrandController listens to the created and destroyed
 * types to add and remove strand visuals.
 */
using Event;
using UnityEngine;

namespace Ropes
{
	public abstract class BaseRopeJointEvent<T> : PooledEvent<T> where T : BaseRopeJointEvent<T>
	{
		public RopeJoint joint;

		protected BaseRopeJointEvent()
		{
		}

		public static void Dispatch(RopeJoint joint)
		{
			// Fills the pooled instance's joint field before it is sent out.
			DispatchPooled((T gameEvent) => gameEvent.joint = joint);
		}
	}

	public class RopeJointCreatedEvent : BaseRopeJointEvent<RopeJointCreatedEvent>
	{
	}

	public class RopeJointDestroyedEvent : BaseRopeJointEvent<RopeJointDestroyedEvent>
	{
	}
}
