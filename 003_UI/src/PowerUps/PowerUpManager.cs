using System.Collections.Generic;
using Model;
using UnityEngine;
using Util;

namespace PowerUps
{
    /// <summary>
    /// Applies the kids' activated power-ups to the launcher. An activated power-up puts a bubble
    /// of its combo's shooter definition in the shooter's place, for each of the combo's NumShots
    /// shots, one a turn. A power-up activated while another one's shots are still to come joins
    /// it into the combination its definition names for that colour. Each powered shot that
    /// lands sends PowerUpAppliedEvent; after the last one the kids prepare for the return.
    /// </summary>
    public sealed class PowerUpManager : MonoBehaviour
    {
        [SerializeField]
        private BubbleDispenser dispenser;

        /// <summary>
        /// The power-up whose shots are still to come or in flight, or null.
        /// </summary>
        private PowerUpComboDefinition definition;

        /// <summary>
        /// The activated power-ups that make the current one (the explosion's return items).
        /// </summary>
        private List<PowerUpComboDefinition> precursors = new List<PowerUpComboDefinition>();

        private int shotsLeft;

        /// <summary>
        /// The powered bubble waiting in the launcher.
        /// </summary>
        private GameObject shot;

        /// <summary>
        /// The powered bubble last fired.
        /// </summary>
        private GameObject fired;

        private void Start()
        {
            if (this.dispenser == null)
            {
                this.dispenser = FindObjectOfType<BubbleDispenser>();
            }

            var events = GlobalState.EventService;
            events.AddEventHandler<ActivatePowerUpEvent>(this.OnActivatePowerUp);
            events.AddEventHandler<BubbleFiredEvent>(this.OnBubbleFired);
            events.AddEventHandler<BubbleSettlingEvent>(this.OnBubbleSettling);
            events.AddEventHandler<ReadyForNextBubbleEvent>(this.OnReadyForNextBubble);
        }

        private void OnDestroy()
        {
            var events = GlobalState.EventService;
            events.RemoveEventHandler<ActivatePowerUpEvent>(this.OnActivatePowerUp);
            events.RemoveEventHandler<BubbleFiredEvent>(this.OnBubbleFired);
            events.RemoveEventHandler<BubbleSettlingEvent>(this.OnBubbleSettling);
            events.RemoveEventHandler<ReadyForNextBubbleEvent>(this.OnReadyForNextBubble);
        }

        private void OnActivatePowerUp(ActivatePowerUpEvent gameEvent)
        {
            PowerUpComboDefinition.CombinationInfo combination = null;
            if (this.definition != null)
            {
                foreach (PowerUpComboDefinition.CombinationInfo info in this.definition.Combinations)
                {
                    if (info.Color == gameEvent.color)
                    {
                        combination = info;
                        break;
                    }
                }
            }

            // Without a combination for its colour, the new power-up takes the pending one's place.
            if (combination == null)
            {
                this.definition = gameEvent.definition;
                this.precursors = new List<PowerUpComboDefinition>();
            }
            else
            {
                this.definition = combination.Result;
            }
            this.precursors.Add(gameEvent.definition);
            this.shotsLeft = this.definition.NumShots;
            this.shot = null;
            this.LoadShot();
        }

        /// <summary>
        /// Puts a bubble of the power-up's shooter definition in the shooter's place.
        /// </summary>
        private void LoadShot()
        {
            if (this.shotsLeft <= 0 || this.shot != null || this.dispenser.Shooter == null)
            {
                return;
            }

            BubbleDefinition shooter = this.definition.ShooterDefinition;
            this.shot = BubbleFactory.GetFactory().Create(new BubbleData(0, 0, shooter.Type));
            Bubble model = this.shot.GetComponent<BubbleModelBehaviour>().Model;
            model.definition = shooter;
            model.type = shooter.Type;
            model.ChangeColorButNotCounts(shooter.Color);

            // The shooter's blast scans with the combo's scan and returns the precursors' items.
            BubbleExplode explode = this.shot.GetComponent<BubbleExplode>();
            if (explode != null)
            {
                PowerUpComboDefinition combo = this.definition;
                explode.Setup(() => CastingUtil.GetBubblesInScan(explode.GetExplodeOrigin(), combo.PowerUpScanDefinition), combo, this.precursors);
            }
            this.dispenser.ReplaceShooter(this.shot);
        }

        private void OnBubbleFired(BubbleFiredEvent gameEvent)
        {
            if (this.shot != null && gameEvent.bubble == this.shot)
            {
                this.fired = this.shot;
                this.shot = null;
                this.shotsLeft--;
            }
        }

        private void OnBubbleSettling(BubbleSettlingEvent gameEvent)
        {
            if (this.fired == null || gameEvent.shooter != this.fired)
            {
                return;
            }

            this.fired = null;
            GlobalState.EventService.Dispatch(new PowerUpAppliedEvent(this.definition.Type));
            if (this.shotsLeft <= 0)
            {
                this.definition = null;
                this.precursors = new List<PowerUpComboDefinition>();
                GlobalState.EventService.Dispatch(new PowerUpPrepareForReturnEvent());
            }
        }

        private void OnReadyForNextBubble()
        {
            if (this.definition != null)
            {
                this.LoadShot();
            }
        }
    }
}
