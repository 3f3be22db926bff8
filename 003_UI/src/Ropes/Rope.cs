/*
 * Ties a bubble to its neighbours with RopeJoint objects, held in a dictionary keyed by the other
 * bubble's GameObject. Setup runs once: it caches the bubble model, subscribes to its snap, pop
 * and disconnect events, takes the joint length from config and sets the rigidbody drag. Awake
 * listens for LevelLoadedEvent, and on that event the rope applies its settled offset and connects
 * to every model neighbour; Initialize instead drops that listener and only runs Setup. Connect
 * and DisconnectJoint are mirrored onto a neighbouring Rope, or else toggle the neighbour model's
 * leaf flag. The first snap or Disconnect creates the ActiveRope.
 */
using System.Collections.Generic;

using UnityEngine;

using Util;


namespace Ropes {
    public class Rope : MonoBehaviour {
        /// <summary>
        /// Shared by every rope; ActivateOverlay does nothing while it is null.
        /// </summary>
        public static AssistOverlayFactory overlayFactory;
        public ActiveRope active;
        public bool stopper;

        public bool Active {
            get { return active != null; }
        }

        /// <summary>
        /// Stays at -1 until Setup reads config, so IsSetup reports the rope as not set up until
        /// then.
        /// </summary>
        private float distance = -1f;
        private Bubble model;
        private Dictionary<GameObject, RopeJoint> joints;
        private Vector3 settledOffset;
        private GameObject overlay;

        /// <summary>
        /// Setup runs first so joints exists. The key check also ends the mutual call: A adds B and
        /// calls B.Connect(A), B adds A and calls A.Connect(B), which A already holds.
        /// </summary>
        public void Connect(GameObject bubble) {
            Setup();
            if (!joints.ContainsKey(bubble)) {
                joints[bubble] = new RopeJoint(gameObject, bubble, distance, this);
                var otherChain = bubble.GetComponent<Rope>();
                if (otherChain != null) {
                    otherChain.Connect(gameObject);
                } else {
                    var bubbleAttachments = bubble.GetComponent<BubbleAttachments>();
                    if (bubbleAttachments != null) {
                        bubbleAttachments.Model.leaf = true;
                    }
                }
            }
        }

        public void DisconnectJoint(GameObject bubble) {
            RopeJoint joint;
            // Requires Setup to have run, since joints is null before it. Removing the key before
            // calling the other rope stops the mirrored call from coming back.
            if (joints.TryGetValue(bubble, out joint)) {
                joint.Destroy();
                joints.Remove(bubble);
                var otherChain = bubble.GetComponent<Rope>();
                if (otherChain != null) {
                    otherChain.DisconnectJoint(gameObject);
                } else {
                    var bubbleAttachments = bubble.GetComponent<BubbleAttachments>();
                    if (bubbleAttachments != null) {
                        bubbleAttachments.Model.leaf = false;
                    }
                }
            }
        }

        public void Disconnect(Bubble bubble) {
            // The rope becomes active before the joint is cut.
            Activate();
            DisconnectJoint(bubble.gameObject);
        }

        public void DisconnectAll(Bubble bubble) {
            // Keys are copied because DisconnectJoint removes entries from joints while the loop
            // runs.
            var otherBubbles = new List<GameObject>(joints.Keys);
            foreach (var other in otherBubbles) {
                // Do not have to notify the other bubble now, because they will do it themselves
                // when it is dropped (i.e. calls DisconnectAll)
                DisconnectJoint(other);
            }
        }

        public void DisconnectAll() {
            // The model is made to fall before its joints are removed.
            model.MakeBubbleFall();
            DisconnectAll(model);
        }

        public void Initialize() {
            // Removing the handler means OnLevelLoaded will not later apply the offset or connect
            // neighbours.
            GlobalState.EventService.RemoveEventHandler<LevelLoadedEvent>(OnLevelLoaded);
            Setup();
        }

        public void SetOffset(Vector3 offsetData) {
            settledOffset = offsetData;
        }

        public void AddJoint(GameObject other) {
            if (!joints.ContainsKey(other)) {
                joints[other] = new RopeJoint(gameObject, other, distance, this);
            }
        }

        public void ActivateOverlay() {
            if (overlayFactory != null && overlay == null) {
                overlay = overlayFactory.Get();
                overlay.transform.parent = transform;
                // Sits one unit along negative z from the bubble, and the sprite is switched on in
                // case the pooled object was left disabled.
                overlay.transform.localPosition = Vector3.back;
                overlay.GetComponent<SpriteRenderer>().enabled = true;
            }
        }

        public void DeactivateOverlay() {
            if (overlay != null) {
                overlay.GetComponent<SpriteRenderer>().enabled = false;
                overlay.transform.SetParent(null);
                // The overlay is unparented and returned to the factory's pool, so this rope can
                // fetch a new one later.
                overlayFactory.Release(overlay);
                overlay = null;
            }
        }

        /// <summary>
        /// The loader adds the rope while it builds the board, before the level's LevelLoadedEvent,
        /// which a handler added in Start would miss.
        /// </summary>
        protected void Awake() {
            GlobalState.EventService.AddEventHandler<LevelLoadedEvent>(OnLevelLoaded);
        }

        protected void OnDestroy() {
            GlobalState.EventService.RemoveEventHandler<LevelLoadedEvent>(OnLevelLoaded);
            // The model is null if Setup never ran, and then nothing was subscribed.
            if (model != null) {
                model.OnSnap -= Activate;
                model.OnPopped -= DisconnectAll;
                model.OnDisconnected -= DisconnectAll;
            }
        }

        private static bool AttachedToCeiling(Bubble bubble) {
            return bubble.type == BubbleType.Ceiling;
        }

        /// <summary>
        /// The optional parameters let the method match the two-bubble OnSnap signature and also be
        /// called with no arguments.
        /// </summary>
        private void Activate(Bubble bubble=null, Bubble collidingBubble=null) {
            if (!Active) active = new ActiveRope(model);
        }

        private void Setup() {
            if (!IsSetup()) {
                model = GetComponent<BubbleModelBehaviour>().Model;
                model.rope = this;
                model.OnSnap += Activate;
                model.OnPopped += DisconnectAll;
                model.OnDisconnected += DisconnectAll;
                // Model.Disconnect receives AttachedToCeiling, a test for ceiling-type bubbles.
                model.Disconnect(AttachedToCeiling);
                // Joint length is bubble size times slack, e.g. size 1 and multiplier 1.2 give
                // 1.2.
                distance = GlobalState.Instance.Config.bubbles.size
                    * GlobalState.Instance.Config.rope.SlackMultiplier;
                // Must make new dictionary because the prefab is shared among chains.
                joints = new Dictionary<GameObject, RopeJoint>();
                var rb = GetComponent<Rigidbody2D>();
                rb.drag = GlobalState.Instance.Config.rope.LinearDrag;
            }
        }

        private bool IsSetup() {
            return model != null && distance > 0 && joints != null;
        }

        private void OnLevelLoaded() {
            // Unsubscribes first so the offset is added only once.
            GlobalState.EventService.RemoveEventHandler<LevelLoadedEvent>(OnLevelLoaded);
            Setup();
            gameObject.transform.position += settledOffset;
            foreach (var neighbor in model.Neighbors) {
                Connect(neighbor.gameObject);
            }
        }
    }
}
