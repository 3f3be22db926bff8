/*
 * Runs the fireworks booster's explosion when its own shooter bubble settles. It scans the bubbles
 * around the centre of the shooter's collider and shuffles them. It then hands them to the
 * BubbleExplode base in groups of seven, with every group using the first scan group's delay. It
 * also spawns the fireworks display under the game view and links any precursor combo power-ups to
 * matching display children. Later it fires the display's ShowKids trigger, and finally it makes
 * the shooter bubble fall.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.Assertions;

using PowerUps;
using Util;
using Service;
using Registry;

namespace Booster {
    public sealed class FireworksTrigger : BubbleExplode {
        [SerializeField] private GameObject fireworksDisplay;
        [SerializeField] private PowerUpComboDefinition definition;

        private Animator animator;

        private const int ITEMS_PER_GROUP = 7;

        public override void OnSettling(BubbleSettlingEvent bubbleEvent) {
            // Settling events from other shooters are ignored; only this trigger's parent bubble
            // starts the sequence.
            if (bubbleEvent.shooter != transform.parent.gameObject) {
                return;
            }
            // The base class is configured with FireworksScan as its source of bubble groups
            // before ProcessHit is called further down.
            Setup(FireworksScan, definition, null);

            Transform parent = GlobalState.TransformService.Get(TransformUsage.GameView);
            GameObject fireworksInstance = Instantiate(fireworksDisplay, parent, false);
            // The animator is stored for ShowKidsAfterDelay, which sets its trigger later.
            animator = fireworksInstance.GetComponent<Animator>();

            if (precursorDefinitions.Count > 0) {
                SetupFourKidsFireworks(fireworksInstance);
            }

            if (bubbleEvent.shooter == transform.parent.gameObject) {
                GlobalState.EventService.RemoveEventHandler<BubbleSettlingEvent>(OnSettling);
                ProcessHit();
            }

            var attachments = transform.parent.GetComponent<BubbleAttachments>();
            if (attachments != null) {
                attachments.Model.MakeBubbleFall();
            }
        }

        public override Vector3 GetExplodeOrigin() {
            // The parent's circle collider offset is added so that scans start from the collider
            // centre rather than the transform position.
            return transform.position + (Vector3)transform.parent.GetComponent<CircleCollider2D>().offset;
        }

        protected override float GetDelay(int index) {
            // Every group uses the first scan group's delay, whatever its index.
            return definition.PowerUpScanDefinition.ScanGroups[0].Delay;
        }

        protected override void SetGroupBubbleDeathEffect(int index) {}

        private IEnumerable<IEnumerable<GameObject>> FireworksScan() {
            var scanResults = CastingUtil.GetBubblesInScan(GetExplodeOrigin(), definition.PowerUpScanDefinition);
            // The scan's groups are flattened into one list so they can be shuffled and regrouped
            // into equal-sized batches.
            List<GameObject> results = scanResults.SelectMany(x => x).ToList(); 
            // This coroutine starts with the total count before the shuffle, so its timing depends
            // only on how many bubbles were hit.
            GlobalState.Instance.RunCoroutine(
                    ShowKidsAfterDelay(results.Count)
            );
            Permutations.Shuffle.FisherYates(results);
            // Example: 16 bubbles give groups starting at 0, 7 and 14, of sizes 7, 7 and 2.
            for (int index = 0, count = results.Count; index < count; index += ITEMS_PER_GROUP) {
                yield return GetNextGroup(results, index, ITEMS_PER_GROUP);
            }
        }

        private IEnumerable<GameObject> GetNextGroup(List<GameObject> objects, int start, int count) {
            // Clamping to the list size makes the final group shorter instead of reading past the
            // end.
            int end = Mathf.Min(start + count, objects.Count);
            for (int index = start; index < end; index++) {
                yield return objects[index];
            }
        }

        private IEnumerator ShowKidsAfterDelay(int count) {
            var delay = definition.PowerUpScanDefinition.ScanGroups[0].Delay;
            // Example: 16 bubbles with a delay of 0.2 give ceil(16/7) = 3 groups and a wait of 0.2
            // × 2.5 = 0.5 seconds.
            var groupCount = Mathf.Ceil(count / (float)ITEMS_PER_GROUP);
            yield return new WaitForSeconds(delay * (groupCount - 0.5f));

            animator.SetTrigger("ShowKids");
        }

        private void SetupFourKidsFireworks(GameObject fireworksInstance) {
            // Inactive children are included so that display parts which start hidden are still
            // found.
            AssociatedPowerUpType[] opponentTypes = fireworksInstance.GetComponentsInChildren<AssociatedPowerUpType>(true);
            if (opponentTypes.Count() > 0) {
                SetChildActiveAnimationEvent activator = fireworksInstance.GetComponentInChildren<SetChildActiveAnimationEvent>(true);
                var children = new List<GameObject>();
                foreach (PowerUpComboDefinition definition in precursorDefinitions) {
                    // For each precursor combo, the first display child with a matching PowerType
                    // is picked. The list keeps the precursorDefinitions order, which becomes the
                    // index order used by SetChildActiveAnimationEvent.
                    children.Add(opponentTypes.FirstOrDefault(x => x.PowerType == definition.Type).gameObject);
                }
                activator.SetChildren(children);
            }
        }
    }
}
