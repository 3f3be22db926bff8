/*
 * Makes the fireworks booster free during its tutorial on level 19. If that tutorial is
 * incomplete, it shows the infinite icon. Once fireworks are equipped, it adds one fireworks item
 * on the next BubbleFiringEvent, which offsets the item BaseBooster takes on that shot. OnDestroy
 * unsubscribes both handlers.
 */
using UnityEngine;

public class FireworkBoosterTutorialModifier : MonoBehaviour {
	
	[SerializeField]
	private GameObject infiniteIcon;
	
	private void Start() {
		if (GlobalState.SceneService.LevelNumber == 19 && !GlobalState.User.tutorials.IsComplete("FireworksBooster")) {
			infiniteIcon.SetActive(true);
			GlobalState.EventService.AddEventHandler<BoosterEquippedEvent>(OnBoosterEquiped);
		}
	}

	private void OnBoosterEquiped(BoosterEquippedEvent ev) {
		if (ev.name == "fireworks") {
			GlobalState.EventService.AddEventHandler<BubbleFiringEvent>(this.AddOneMoreBooster);
		}
	}
	
	private void AddOneMoreBooster(BubbleFiringEvent ev) {
		GlobalState.EventService.RemoveEventHandler<BubbleFiringEvent>(this.AddOneMoreBooster);
		var boosters = GlobalState.User.purchasables.boosters;
		boosters["fireworks"] += 1;
	}
	
	private void OnDestroy() {
		GlobalState.EventService.RemoveEventHandler<BubbleFiringEvent>(this.AddOneMoreBooster);
		GlobalState.EventService.RemoveEventHandler<BoosterEquippedEvent>(OnBoosterEquiped);
	}

}
