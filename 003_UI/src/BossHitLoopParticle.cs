/*
 * Keeps this object on the first HP image of the boss health display. Phones place it once from
 * the portrait display. Tablets also fetch the landscape display, subscribe to rotation events,
 * apply the current orientation at once, and unsubscribe on destroy.
 */
using DeviceOrientation;
using Caldevan.BossMode;
using UnityEngine;

public class BossHitLoopParticle : MonoBehaviour {

	private BossHealthDisplay portraitDisplay;
	private BossHealthDisplay landscapeDisplay;
	
	//--------------------------------------------------------------------------------------------------------------
	
	private void Start() {
		// The display is found by a fixed hierarchy path, and a missing node makes this chain
		// throw.
		portraitDisplay = GameObject.Find("Boss HUD Canvas").transform.Find("BossUpperHUD").Find("Left Group").Find("Background").GetComponent<BossHealthDisplay>();
		
		if (DeviceRotationListener.runningOnTablet) {
			landscapeDisplay = GameObject.Find("Boss HUD Canvas").transform.Find("LeftHUD").Find("UpperGroup [Landscape]").Find("Background").GetComponent<BossHealthDisplay>();

			GlobalState.EventService.AddEventHandler<DeviceRotationEvent>(SetLayoutByOrientation);
			// Applies the current orientation immediately, so placement does not wait for the
			// first rotation.
			SetLayoutByOrientation(new DeviceRotationEvent(GlobalState.Instance.GetComponent<DeviceRotationListener>().screenOrientation));
		}
		// Legacy assumes we're still in Portrait mode.
		else {
			transform.position = portraitDisplay.GetHealtHPPositionForTutorial().position;
		}
	}
	
	//--------------------------------------------------------------------------------------------------------------
	
	private void SetLayoutByOrientation(DeviceRotationEvent rotationEvent) {
		Util.FrameUtil.OnNextFrame(()=> {
			// Only LandscapeLeft picks the landscape display; every other orientation,
			// LandscapeRight included, uses portrait. The position is read one frame after the
			// event.
			transform.position = (rotationEvent.orientation != ScreenOrientation.LandscapeLeft) ? portraitDisplay.GetHealtHPPositionForTutorial().position : landscapeDisplay.GetHealtHPPositionForTutorial().position;			
		});
	}
	
	//--------------------------------------------------------------------------------------------------------------
	
	private void OnDestroy() {
		// Mirrors the tablet-only subscription in Start.
		if (DeviceRotationListener.runningOnTablet) {
			GlobalState.EventService.RemoveEventHandler<DeviceRotationEvent>(SetLayoutByOrientation);
		}
	}
}
