/*
 * Handles physical hits between a roped bubble and other bubbles: AddActiveRope must be called
 * before the first collision, since activeRope is read there.
 */
using UnityEngine;

namespace Ropes
{
    public class RopeMatcher : MonoBehaviour
    {
        private BubbleAttachments attachments;
        private ActiveRope activeRope;

        private BubbleAttachments Attachments {
            get {
                if (attachments == null) {
                    attachments = GetComponent<BubbleAttachments>();
                }
                return attachments;
            }
        }

        public void AddActiveRope(ActiveRope activeRope) {
            this.activeRope = activeRope;
        }

        public void Destroy() {
            Destroy(this);
        }

        protected void OnCollisionEnter2D(Collision2D collision) {
            // Prefers the rigidbody so a hit on a child collider resolves to the bubble object
            // that carries the tag.
            Component other = !ReferenceEquals(collision.rigidbody, null) ? collision.rigidbody : (Component)collision.collider;
            if (other.CompareTag("Bubble")) {
                var collidingBubble = other.GetComponent<BubbleAttachments>().Model;
                // Only a live bubble reacts, and bubbles already in the same active rope are
                // ignored.
                if (Attachments.Model.State == BubbleState.Alive && !activeRope.InRope(collidingBubble)) {
                    // Need to snap because the trigger might not have received the event.
                    if (!Attachments.Model.ContainsNeighbor(collidingBubble)) {
                        collidingBubble.SnapToBubble(Attachments.Model);
                        Attachments.Model.SnapToBubble(collidingBubble);
                    }
                    // A matching colour attaches and runs the match check; otherwise a rope
                    // collision is dispatched and NoMatchEvent is sent for both bubbles, the event
                    // RandomOnHitColorChanger rolls on.
                    if (Attachments.Model.IsMatching(collidingBubble)) {
                        AttachToBubble(collidingBubble);
                        Attachments.Model.CheckForMatches();
                    } else {
                        Attachments.Model.DispatchRopeCollision(collidingBubble);
                        NoMatchEvent.Dispatch(Attachments.Model);
                        NoMatchEvent.Dispatch(collidingBubble);
                    }
                }
            }
        }

        private void AttachToBubble(Bubble bubble) {
            Attachments.Attach(bubble.gameObject);
            Attachments.Model.MinimizeDistanceFromRoot();
            Attachments.Model.SortNeighbors();
        }
    }
}
