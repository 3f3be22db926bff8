/*
 * Turns a bubble into a paper airplane that, once the bubble pops, waits for the end-of-round dice
 * activity and then flies to a nearby live bubble of its own color to trigger matches there. Start
 * binds to the parent's Bubble model and subscribes to pop and disconnect. OnPop registers a
 * boss-action blockade and an end-of-round handler, which starts ActiveEffect, which in turn picks
 * a target and starts FlyToTarget. Each finishing path ends in OnCullAllBubbles, which stops both
 * coroutines, removes handlers and blockades, and destroys the object and its flight parent.
 * usedBubbles is static, so bubbles claimed by one airplane are skipped by every other instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Registry;
using UnityEngine;

namespace Caldevan.Characters
{
    /// <summary>
    /// While registered by ActiveEffect, the component itself blocks input, boss actions and end of
    /// round.
    /// </summary>
    public sealed class PaperAirplaneEventHandler : MonoBehaviour, Blockade
	{
        /// <summary>
        /// A separate blockade object lets the pop phase block only boss actions, before the
        /// component blocks more.
        /// </summary>
        class PaperBlockade : Blockade
        {
            public BlockadeType BlockadeType
            {
                get { return BlockadeType.BossActions; }
            }
        }
        /// <summary>
        /// Sampled with flight progress from 0 to 1 to give the flight parent's uniform scale.
        /// </summary>
        public AnimationCurve increaseSize;

        [Header("AnimationSettigns")]
        public float time = 2;
        public float popDelay = 1;
        public float amplitude = 1;
        public float maxAngle = 45;
        /// <summary>
        /// Phase shift in degrees of the seeker's roll wave against its sideways wave; FlyToTarget
        /// may raise this field.
        /// </summary>
        public float offsetRot = 45;

        [Header("SFX")]
        public Sound.SoundDefinition paperSFX;

        [Header("AirplaneColors")]
        public AirplaneChildColor[] allAirplaneColors;

        private AirplaneChildColor crrColor;
        
        /// <summary>
        /// Shared by all instances so two airplanes never claim the same bubbles.
        /// </summary>
        private static HashSet<Bubble> usedBubbles = new HashSet<Bubble>();
        private const int MATCH_THRESHOLD = 2;
        private const float CASTER_SIZE_X = 3f;
        private const float CASTER_SIZE_Y = 3.25f;
        private const float CASTER_OFFSET_Y = 0.6f;
        /// <summary>
        /// Only colliders on layer 10 are found by GetBubblesInArea.
        /// </summary>
        private const int LAYER_MASK = 1 << 10;

        /// <summary>
        /// One full sine period spread over the whole flight.
        /// </summary>
        private static float TOTAL_ROTATION = Mathf.PI*2;

        private BubbleModelBehaviour bubbleTarget;

        private bool active = false;
        private Coroutine effectCoroutine;
        private Coroutine flyCoroutine;
        private GameObject flightParent;

        PaperBlockade blockade = new PaperBlockade();

        //Registry.Blockade Members
        public BlockadeType BlockadeType
        {
            get { return BlockadeType.Input | BlockadeType.BossActions | BlockadeType.EndOfRound; }
        }

        //Model
        public Bubble Model { get; set; }

        /// <summary>
        /// Takes the Bubble Model of the parent, picks the airplane color
        /// and subscribes to the pop, disconnect and cull events.
        /// </summary>
        public void Start()
        {
            // Precondition: the parent object carries a BubbleModelBehaviour with its model set.
            var view = transform.parent.GetComponent<BubbleModelBehaviour>();
            Model = view.Model;
            Model.type = BubbleType.PaperAirplane;

            Model.OnPopped += OnPop;
            Model.OnDisconnected += OnDisconnect;

            crrColor = allAirplaneColors.First(a => a.color == Model.Color);
            crrColor.gameObject.SetActive(true);
            
            GlobalState.EventService.AddEventHandler<CullAllBubblesEvent>(OnCullAllBubbles);
        }

        [SerializeField]
        List<BubbleType> CantBeTarget;


        /// <summary>
        /// Called when when all the bubbles should be removed.
        /// Paper Airplane will eliminated it self, and clean up all the events and objects that it used
        /// </summary>
        private void OnCullAllBubbles()
        {
            if (effectCoroutine != null) StopCoroutine(effectCoroutine);
            if (flyCoroutine != null) StopCoroutine(flyCoroutine);
            GlobalState.EventService.RemoveEventHandler<EndOfRoundPhaseEvent>(OnEndOfRoundExecute);
            GlobalState.EventService.RemoveEventHandler<CullAllBubblesEvent>(OnCullAllBubbles);

            // Both are removed because this can run after OnPop alone or after ActiveEffect added
            // the component itself.
            GlobalState.Blockade.Remove(blockade);
            GlobalState.Blockade.Remove(this);

            if (Model != null)
            {
                Model.OnPopped -= OnPop;
                Model.OnDisconnected -= OnDisconnect;
            }
            // Destroy takes effect at the end of the frame, so the next line still runs.
            Destroy(gameObject);
            if (flightParent != null) Destroy(flightParent);
        }

        private void OnDisconnect(Bubble bubble)
        {
            // Only before the pop; once active, the airplane finishes its own flow even if its
            // bubble detaches.
            if (!active) OnCullAllBubbles();
        }

        /// <summary>
        /// When the airplane is pop, It uses this event to start and start the looking of the target
        /// </summary>
        /// <param name="obj">The Bubble Model</param>
        private void OnPop(Bubble obj)
        {
            active = true;
            GlobalState.Blockade.Add(blockade);
            // Moves up to the grandparent keeping world position, so the airplane leaves the
            // popped bubble's object.
            transform.SetParent(transform.parent.parent, true);
            crrColor.BurstFX();
            GlobalState.EventService.AddEventHandler<EndOfRoundPhaseEvent>(OnEndOfRoundExecute);
        }

        private void OnEndOfRoundExecute(EndOfRoundPhaseEvent phaseEvent)
        {
            // Other activities are ignored; unsubscribing on Dice makes the effect start once.
            if (phaseEvent.Activity == EndOfRoundActivity.Dice)
            {
                GlobalState.EventService.RemoveEventHandler<EndOfRoundPhaseEvent>(OnEndOfRoundExecute);
                effectCoroutine = StartCoroutine(ActiveEffect());
            }

        }

        /// <summary>
        /// Abilitiy Coutine.
        /// Wait for any BossAction to before do something
        /// </summary>
        private IEnumerator ActiveEffect()
        {
            // Waits before adding itself, since its own EndOfRound blockade would otherwise keep
            // this wait from ending.
            yield return new WaitWhile(() => GlobalState.Blockade.IsBlocked(BlockadeType.Reactions | BlockadeType.EndOfRound));
            GlobalState.Blockade.Add(this);
            yield return new WaitForSeconds(popDelay);
            Sound.PlaySoundEvent.Dispatch(paperSFX);

            // Pick the Closest Target with At least 2 maches
            //Skip Flew in bubbles. Bubbles that are alive, and with the color of the airplane
            bubbleTarget = GetBubblesInArea()
                .Where(b => IsTarget(b.Model))
                .OrderBy(a => Vector3.Distance(transform.position, a.transform.position))
                .FirstOrDefault(b => b.Model.GetMatchList().Count >= MATCH_THRESHOLD);

            // Candidates are sorted by distance and the first with at least two matches wins; null
            // means no target, so the airplane cleans up.
            if (bubbleTarget != null)
            {
                // The flight runs over later frames while the gumball check below runs in this
                // same frame.
                flyCoroutine = StartCoroutine(FlyToTarget());

                // Bubbles removed by the gumball check are marked used so other airplanes skip
                // them.
                List<Bubble> removedBubbles;
                //This Check is basically to remove the gumball
                if (bubbleTarget.Model.CheckForMatchesGumball(out removedBubbles, 1))
                    AddRangeToUsedBubbles(removedBubbles); //I do not need To ad The Main Bubbles

            }
            else
            {
                OnCullAllBubbles();
            }
        }

        /// <summary>
        /// A bubble is a target only if all five conditions hold.
        /// </summary>
        bool IsTarget(Bubble model)
        {
            return
                !usedBubbles.Contains(model)
                && model.Color == Model.Color
                && model.State == BubbleState.Alive
                && !model.IsInvincible
                && !CantBeTarget.Contains(model.type);
        }

        /// <summary>
        /// Coroutine For Rotation Bubble
        /// </summary>
        private IEnumerator FlyToTarget()
        {
            // The flight parent carries the straight-line position and scale; the seeker child
            // swings sideways around it.
            GameObject newGo = new GameObject("ParentAirplane");
            flightParent = newGo;
            newGo.transform.SetParent(transform.parent);
            newGo.transform.position = transform.position;

            transform.SetParent(newGo.transform, true);
            Vector3 dst = bubbleTarget.transform.position;
            Vector3 org = newGo.transform.position;
            float crrTime = 0;
            float percentage;
            
            Vector3 deltaPos = dst - org;
            // Perpendicular to the path in the XY plane with the path's length: deltaPos (2,0,0)
            // gives (0,-2,0), so amplitude 1 swings up to 2 units.
            Vector3 normalOfDirection = Vector3.Cross(deltaPos, Vector3.forward);

            crrColor.bubble.enabled = false;
            crrColor.animator.enabled = false;
            // The roll is set to -50 degrees before startRot is read, so the roll waves around
            // -50.
            crrColor.seeker.transform.eulerAngles = Vector3.forward * -50;
            Transform seeker = crrColor.seeker.transform;
            newGo.transform.right = deltaPos;

            var startRot = crrColor.seeker.transform.eulerAngles;

            // A target straight to the left shifts the roll phase by 100 more degrees, kept in the
            // field.
            if (Mathf.Round(Vector3.Angle(deltaPos, Vector3.right)) == 180) 
                offsetRot += 100;
            

            do
            {
                // With time 2, after 1 second progress is 0.5 and sin(π) is 0, so the seeker sits
                // on the straight line at the midpoint.
                percentage = Mathf.Clamp(crrTime / time, 0, 1);
                newGo.transform.position = Vector3.Lerp(org, dst, percentage);
                
                newGo.transform.localScale = Vector3.one * increaseSize.Evaluate(percentage);
                
                // A value in [-1,1], used as a sideways offset factor rather than an angle.
                float radAngle = Mathf.Sin(percentage * TOTAL_ROTATION);

                seeker.position = newGo.transform.position + normalOfDirection * radAngle * amplitude;
                seeker.eulerAngles = startRot + Vector3.forward * Mathf.Sin(percentage * TOTAL_ROTATION + offsetRot * Mathf.Deg2Rad) * maxAngle;
                
                crrTime += Time.deltaTime;
                yield return null;
            } 
            while (percentage < 1);

            // Matches are resolved at arrival, after the flight has finished.
            bubbleTarget.Model.CheckForMatches(MATCH_THRESHOLD);
            crrColor.KillSeeker();
            OnCullAllBubbles();
        }

        void AddRangeToUsedBubbles(List<Bubble> bubbles)
        {
            foreach (Bubble bubble in bubbles)
            {
                usedBubbles.Add(bubble);
            }
        }

        /// <summary>
        /// Return a Collection of Bubble OverlappingGameViewBounds.
        /// </summary>
        private IEnumerable<BubbleModelBehaviour> GetBubblesInArea()
        {
            Vector2 origPos = (Vector2)GlobalState.TransformService.Get(Registry.TransformUsage.GameView).position;
            origPos.y += CASTER_OFFSET_Y;
            // Half extents 1.5 by 1.625: a game view at (0,0) gives corners (-1.5,-1.025) and
            // (1.5,2.225); localSize becomes the max corner.
            Vector2 localSize = new Vector2(CASTER_SIZE_X, CASTER_SIZE_Y)/2;
            
            var min = localSize * -1;
            min += origPos;
            localSize += origPos;

            Collider2D[] colliders = Physics2D.OverlapAreaAll(min, localSize, LAYER_MASK);

            // Colliders without a BubbleModelBehaviour are dropped, and ToArray builds the result
            // at once.
            return colliders.Select(bubble => bubble.gameObject.GetComponent<BubbleModelBehaviour>())
                    .Where(bubble => bubble != null)
                    .ToArray();
        }
    }

}
