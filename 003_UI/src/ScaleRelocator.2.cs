using UnityEngine;

/// <summary>
/// Sets the local scale of the attaching  GameObject by screen orientation.
/// </summary>
public class ScaleRelocator : MonoBehaviour {
    [SerializeField]
    private Vector3 portraitScale;
    [SerializeField]
    private Vector3 landscapeScale;

    /// <summary>
    /// Initializes the local scale of the attaching  GameObject.
    /// </summary>
    protected void Start() {
      // Registering before applying the current orientation means a rotation arriving after Start
      // is still picked up; the initial call covers the orientation already in effect.
      GlobalState.EventService.AddEventHandler<DeviceOrientation.DeviceRotationEvent>(this.SetLayoutByOrientation);
      SetLayoutByOrientation(new DeviceOrientation.DeviceRotationEvent(Util.SingletonBehaviour<GlobalState>.Instance.GetComponent<DeviceOrientation.DeviceRotationListener>().screenOrientation));
    }

    /// <summary>
    /// Unregisters the device rotation event handler.
    /// </summary>

    protected void OnDestroy() {
      // Without removal the event service would keep calling into a destroyed component on later
      // rotations.
      GlobalState.EventService.RemoveEventHandler<DeviceOrientation.DeviceRotationEvent>(this.SetLayoutByOrientation);
    }

    /// <summary>
    /// Changes the local scale of the attaching GameObject.
    /// </summary>
    /// <param name="rotationEvent">Event holding the new screen orientation.</param>
    private void SetLayoutByOrientation(DeviceOrientation.DeviceRotationEvent rotationEvent) {
        // Only Portrait selects portraitScale; every other orientation, including upside-down
        // portrait, falls through to landscapeScale.
        transform.localScale = (rotationEvent.orientation == ScreenOrientation.Portrait)
          ? this.portraitScale
          : this.landscapeScale;
    }
}
