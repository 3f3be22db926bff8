/*
 * On level 19, while the FireworksBooster tutorial is incomplete, shows an infinite icon and
 * watches for booster equips. Each equip of the "fireworks" booster sets up a one-shot firing
 * handler that adds one fireworks booster back. Both handlers are removed when the object is
 * destroyed.
 */
using UnityEngine;

public class FireworkBoosterTutorialModifier : MonoBehaviour {

    [SerializeField] private GameObject infiniteIcon;

    private void Start() {
        if (GlobalState.SceneService.LevelNumber == 19 && !GlobalState.User.tutorials.IsComplete("FireworksBooster")) {
            infiniteIcon.SetActive(true);
            GlobalState.EventService.AddEventHandler<BoosterEquippedEvent>(OnBoosterEquiped);
        }
    }

    private void OnBoosterEquiped(BoosterEquippedEvent ev) {
        if (ev.name == "fireworks") {
            GlobalState.EventService.AddEventHandler<BubbleFiringEvent>(AddOneMoreBooster);
        }
    }

    private void AddOneMoreBooster(BubbleFiringEvent ev) {
        GlobalState.EventService.RemoveEventHandler<BubbleFiringEvent>(AddOneMoreBooster);

        GlobalState.User.purchasables.boosters["fireworks"]++;
    }

    private void OnDestroy() {
        GlobalState.EventService.RemoveEventHandler<BubbleFiringEvent>(AddOneMoreBooster);
        GlobalState.EventService.RemoveEventHandler<BoosterEquippedEvent>(OnBoosterEquiped);
    }
}
