/*
 * Shooter view that turns on a dust effect the first time a PowerUpChargeEvent arrives; it
 * registers that handler before the base Start runs.
 */
using UnityEngine;

namespace PowerUps
{
    public class PurpleShooterController : ShooterController
    {
        #region PRIVATE MEMBER VARIABLES
        [SerializeField]
        private GameObject dustEffect;
        #endregion

        public PurpleShooterController():base(){}
        public override void Start()
        {
            GlobalState.EventService.AddEventHandler<PowerUpChargeEvent>(EnableDust);
            base.Start();
        }

        public void OnDestroy()
        {
            GlobalState.EventService.RemoveEventHandler<PowerUpChargeEvent>(EnableDust);
        }

        private void EnableDust()
        {
            // The handler removes itself first, so later charge events do nothing; the removal in
            // OnDestroy covers the case where no event ever came.
            GlobalState.EventService.RemoveEventHandler<PowerUpChargeEvent>(EnableDust);
            dustEffect.SetActive(true);
        }
    }
}
