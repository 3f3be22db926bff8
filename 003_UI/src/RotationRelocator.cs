/*
 * Sets this object's local rotation to one of two configured sets of Euler angles, applying the
 * current orientation at Start and again on every DeviceRotationEvent.
 */
using UnityEngine;
using Util;
using DeviceOrientation;

public class RotationRelocator : MonoBehaviour
{
  [SerializeField]
  private Vector3 portraitRotation;

  [SerializeField]
  private Vector3 landscapeRotation;

  /// <summary>
  /// Working copy that is overwritten on each event.
  /// </summary>
  private Quaternion localRotation;

  protected void Start()
  {
    GlobalState.EventService.AddEventHandler<DeviceRotationEvent>(this.SetLayoutByOrientation);
    this.SetLayoutByOrientation(new DeviceRotationEvent(Util.SingletonBehaviour<GlobalState>.
      Instance.GetComponent<DeviceRotationListener>().screenOrientation));
  }

  protected void OnDestroy()
  {
    GlobalState.EventService.RemoveEventHandler<DeviceRotationEvent>(this.SetLayoutByOrientation);
  }

  private void SetLayoutByOrientation(DeviceRotationEvent rotationEvent)
  {
    this.localRotation = this.transform.localRotation;
    // Setting eulerAngles replaces the whole rotation, so none of the copied rotation remains and
    // the result is exactly the configured angles.
    this.localRotation.eulerAngles = (rotationEvent.orientation == ScreenOrientation.Portrait)?
      this.portraitRotation:this.landscapeRotation;
    this.transform.localRotation = this.localRotation;
  }
}
