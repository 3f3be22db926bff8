/*
 * Ties a rope object to an anchor with a DistanceJoint2D and reports the joint's creation and
 * removal as pooled events. While the joint exists, popping or disconnecting the anchor's bubble
 * disconnects the rope.
 */
using UnityEngine;

namespace Ropes
{
	public class RopeJoint
	{
		public readonly GameObject anchor;

		public readonly GameObject anchored;

		public RopeJoint(GameObject gameObject, GameObject anchor, float distance, Rope rope)
		{
			this.anchor = anchor;

			this.anchored = gameObject;

			this.rope = rope;

			this.model = anchor.GetComponent<BubbleAttachments>().Model;

			this.model.OnPopped += rope.Disconnect;
			this.model.OnDisconnected += rope.Disconnect;

			this.joint = gameObject.AddComponent<DistanceJoint2D>();
			this.joint.connectedBody = anchor.GetComponent<Rigidbody2D>();
			// With auto-configuration off, the distance passed in is kept instead of being
			// measured from the current positions.
			this.joint.autoConfigureDistance = false;
			this.joint.distance = distance;

			RopeJointCreatedEvent.Dispatch(this);
		}

		public void Destroy()
		{
			// The destroyed event is raised first, so handlers still see a live joint and its
			// objects.
			RopeJointDestroyedEvent.Dispatch(this);

			this.model.OnPopped -= this.rope.Disconnect;
			this.model.OnDisconnected -= this.rope.Disconnect;

			Object.Destroy(this.joint);
		}

		readonly Bubble model;

		readonly DistanceJoint2D joint;

		readonly Rope rope;
	}
}
