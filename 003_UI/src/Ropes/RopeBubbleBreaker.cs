/*
 * Breaks only bubbles that carry a Rope and cuts all their rope links before the base kill. It
 * tracks the last fired bubble through BubbleFiredEvent.
 */
using UnityEngine;
using PowerUps;

namespace Ropes
{
    public class RopeBubbleBreaker : BubbleBreaker
    {
        public RopeBubbleBreaker() {}
        #region PRIVATE MEMBER VARIABLES
        private GameObject shooterBubble;
        #endregion

        protected void Start()
        {
            GlobalState.EventService.AddEventHandler<BubbleFiredEvent>(OnBubbleFired);
        }

        protected override void KillBubble(GameObject bubble)
        {
            Rope rope = bubble.GetComponent<Rope>();

            if (rope != null)
            {
                // The last fired bubble is killed only when it has no neighbors; every other rope
                // bubble is killed. Bubbles without a Rope are never killed by this breaker.
                if (bubble != shooterBubble || bubble.GetComponent<BubbleAttachments>().Model.NumberOfNeighbors == 0)
                {
                    rope.DisconnectAll();
                    base.KillBubble(bubble);
                }
            }
        }

        #region EVENT HANDLERS

        private void OnBubbleFired(BubbleFiredEvent gameEvent)
        {
            this.shooterBubble = gameEvent.bubble;
        }

        #endregion
    }
}
