using UnityEngine;

namespace Ropes
{
    public class RopeBubbleBreaker : BubbleBreaker
    {
        private GameObject shooterBubble;

        protected void Start()
        {
            GlobalState.EventService.AddEventHandler<BubbleFiredEvent>(OnBubbleFired);
        }

        /// <summary>
        /// Only bubbles carrying a Rope are killed here. Any roped bubble other than the last fired
        /// one pops. The fired one pops only once it has no neighbors.
        /// </summary>
        protected override void KillBubble(GameObject bubble)
        {
            Rope rope = bubble.GetComponent<Rope>();
            if (rope != null)
            {
                if ((bubble != shooterBubble) ||
                    (bubble.GetComponent<BubbleAttachments>().Model.NumberOfNeighbors == 0))
                {
                    // Ropes are cut before the base kill removes the bubble.
                    rope.DisconnectAll();
                    base.KillBubble(bubble);
                }
            }
        }

        /// <summary>
        /// Keep track of the last shot bubble so that it can still be popped by chains
        /// even if it is "disconnected"
        /// </summary>
        /// <param name="gameEvent"></param>
        private void OnBubbleFired(BubbleFiredEvent gameEvent)
        {
            shooterBubble = gameEvent.bubble;
        }
    }
}
