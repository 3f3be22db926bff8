/*
 * Plays a poof effect at the player avatar each time map progress is lost, blocking input while it
 * shows. Start attaches it to the Avatar-tagged object. Play shows the poof, and after poofDelay
 * it hides the poof and lifts the input block.
 */
using UnityEngine;
using Registry;
using UI.Map;
using Util;

namespace SideContent {
    public class CaldevanPoofController : MonoBehaviour, Blockade {
        public BlockadeType BlockadeType { get { return BlockadeType.Input; } }

        [SerializeField] private GameObject poof;
        [SerializeField] private float poofDelay;

        private void Start() {
            transform.parent = GameObject.FindGameObjectWithTag("Avatar").transform;
            transform.localPosition = Vector3.back;

            GlobalState.EventService.AddEventHandler<MapProgressLostEvent>(Play);
        }

        private void OnDestroy() {
            GlobalState.EventService.RemoveEventHandler<MapProgressLostEvent>(Play);
            // This releases the input block if the object is destroyed before the delayed callback
            // runs.
            GlobalState.Blockade.Remove(this);
        }

        private void Play() {
            GlobalState.Blockade.Add(this);
            poof.SetActive(true);

            FrameUtil.AfterDelay(poofDelay, () => {
                poof.SetActive(false);
                GlobalState.Blockade.Remove(this);
            });
        }
    }
}
