/*
 * Rainbow version of the shot booster that supplies the configured rainbow aim-line colours. On
 * level 11, while the BeachBallBurstBooster tutorial is incomplete, it shows an infinite icon.
 * While that icon is visible, each activation adds one booster back on the next firing, making up
 * for the one the base class spends.
 */
using UnityEngine;

using State;

namespace Booster {
    public class RainbowBooster : InGameBoosterButton {
        [SerializeField] private GameObject infiniteIcon;

        protected override void Start() {
            base.Start();
            if (GlobalState.SceneService.LevelNumber == 11 && !GlobalState.User.tutorials.IsComplete("BeachBallBurstBooster")) {
                infiniteIcon.SetActive(true);
            }
        }

        public override void Activate() {
            base.Activate();
            if (infiniteIcon.activeInHierarchy) {
                GlobalState.EventService.AddEventHandler<BubbleFiringEvent>(AddOneMoreBooster);
            }
        }

        private void AddOneMoreBooster() {
            GlobalState.EventService.RemoveEventHandler<BubbleFiringEvent>(AddOneMoreBooster);

            GlobalState.User.purchasables.boosters[definition.BoosterName]++;
        }

        protected override Color[] GetAimLineColors() {
            return GlobalState.Instance.Config.boosters.rainbowColors;
        }

        protected override void OnDestroy() {
            base.OnDestroy();
            GlobalState.EventService.RemoveEventHandler<BubbleFiringEvent>(AddOneMoreBooster);
        }
    }
}
