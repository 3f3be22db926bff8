/*
 * Shows a puff effect on the player avatar whenever map progress is lost, and blocks input while
 * it plays. Start moves this object under the object tagged "Avatar" and subscribes Play to
 * MapProgressLostEvent.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SideContent
{
    public class CaldevanPoofController : MonoBehaviour, Registry.Blockade
    {
        [SerializeField]
        private GameObject poof;
        [SerializeField]
        private float poofDelay;

        public Registry.BlockadeType BlockadeType
        {
            get
            {
                return Registry.BlockadeType.Input;
            }
        }

        private void Start()
        {
            transform.parent = GameObject.FindGameObjectWithTag("Avatar").transform;
            // Vector3.back places the effect one unit along the avatar's local negative z.
            transform.localPosition = Vector3.back;
            GlobalState.EventService.AddEventHandler<MapProgressLostEvent>(Play);
        }

        private void OnDestroy()
        {
            GlobalState.EventService.RemoveEventHandler<MapProgressLostEvent>(Play);
            GlobalState.Blockade.Remove(this);
        }

        private void Play()
        {
            // Input stays blocked until the delayed callback removes this blockade, which is
            // poofDelay seconds later.
            GlobalState.Blockade.Add(this);
            poof.SetActive(true);
            Util.FrameUtil.AfterDelay(poofDelay, () =>
            {
                poof.SetActive(false);
                GlobalState.Blockade.Remove(this);
            });
        }
    }
}
