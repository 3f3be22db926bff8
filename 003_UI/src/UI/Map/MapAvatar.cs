/*
 * The player's avatar on the map: the object tagged "Avatar" that MapChunkLoader moves into the
 * chunk's container. A map button sets where it stands and where it goes next; a move walks it
 * there, snaps the map to it and, once input is free, tells the map it arrived, with the button
 * it stands on.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Map
{
    public class MapAvatar : MonoBehaviour
    {
        [SerializeField] private float walkDuration;

        /// <summary>
        /// Where the next move goes; null until a button sets it, and again once reached.
        /// </summary>
        private RectTransform destination;

        private void Start()
        {
            var eventService = GlobalState.EventService;
            eventService.AddEventHandler<SetPlayerAvatarPositionEvent>(this.OnSetPosition);
            eventService.AddEventHandler<MovePlayerAvatarEvent>(this.OnMove);
            eventService.AddEventHandler<AvatarClearNewMapEvent>(this.OnClearNewMap);
        }

        private void OnDestroy()
        {
            var eventService = GlobalState.EventService;
            eventService.RemoveEventHandler<SetPlayerAvatarPositionEvent>(this.OnSetPosition);
            eventService.RemoveEventHandler<MovePlayerAvatarEvent>(this.OnMove);
            eventService.RemoveEventHandler<AvatarClearNewMapEvent>(this.OnClearNewMap);
        }

        /// <summary>
        /// Stands on the origin, or on the destination when there is none (the button's first
        /// placement); the next move walks it to the destination.
        /// </summary>
        private void OnSetPosition(SetPlayerAvatarPositionEvent gameEvent)
        {
            this.destination = gameEvent.destination;
            this.transform.position = (gameEvent.origin != null ? gameEvent.origin : gameEvent.destination).position;
        }

        /// <summary>
        /// With no destination set (the main map's level buttons, which would set it, are art),
        /// the avatar stays where it is and still reports that it is done moving.
        /// </summary>
        private void OnMove()
        {
            this.StartCoroutine(this.Walk(this.destination));
            this.destination = null;
        }

        private IEnumerator Walk(RectTransform target)
        {
            Button button = null;
            if (target != null)
            {
                Vector3 start = this.transform.position;
                for (float time = 0; time < this.walkDuration; time += Time.deltaTime)
                {
                    this.transform.position = Vector3.Lerp(start, target.position, time / this.walkDuration);
                    yield return null;
                }
                this.transform.position = target.position;
                GlobalState.EventService.Dispatch(new SnapMapToLocationEvent(target));
                button = target.GetComponentInChildren<Button>();
                // The button it stands on takes no click while input is blocked (the overlay of
                // a popup just closed may still be fading).
                yield return new WaitWhile(() => GlobalState.Blockade.InputBlocked);
            }
            GlobalState.EventService.Dispatch(new AvatarDoneMovingEvent(button));
        }

        /// <summary>
        /// The clearing itself is the avatar's animation (art).
        /// </summary>
        private void OnClearNewMap()
        {
            GlobalState.EventService.Dispatch(new AvatarDoneClearingNewMapEvent());
        }
    }
}
