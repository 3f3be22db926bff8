/*
 * Culls the parent bubble once a settled event names it as the shooter. It listens only until that
 * happens or the overlay is destroyed.
 */
using UnityEngine;

namespace Overlay
{
    public class OverlayCullOnSettled : MonoBehaviour
    {
        private GameObject bubble;

        #region MonoBehaviour
        private void Start()
        {
            // The overlay has to be a direct child of its bubble.
            this.bubble = this.transform.parent.gameObject;
            if (this.bubble != null)
            {             
                GlobalState.EventService.AddEventHandler<BubbleSettledEvent>(this.OnBubbleSettled);
            }
        }

        private void OnDestroy()
        {
            GlobalState.EventService.RemoveEventHandler<BubbleSettledEvent>(this.OnBubbleSettled);
        }

        #endregion

        private void OnBubbleSettled(BubbleSettledEvent gameEvent)
        {
            if (gameEvent.shooter == this.bubble)
            {
                // One-shot: unsubscribes before culling, so the cull is dispatched once.
                GlobalState.EventService.RemoveEventHandler<BubbleSettledEvent>(this.OnBubbleSettled);
                Bubble model = this.bubble.GetComponent<BubbleModelBehaviour>().Model;
                CullBubbleEvent.Dispatch(model);
            }
        }
    }
}
