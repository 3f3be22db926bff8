/*
 * Switches this object's local scale between portrait and landscape values, applying the
 * listener's current orientation at Start and then each DeviceRotationEvent until the object is
 * destroyed.
 */
using UnityEngine;
using Util;
using DeviceOrientation;

public class ScaleRelocator : MonoBehaviour
{
  [SerializeField]
  private Vector3 portraitScale;

  [SerializeField]
  private Vector3 landscapeScale;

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
    // Any orientation other than Portrait takes landscapeScale, and a zero vector left in the
    // inspector collapses the object.
    this.transform.localScale = (rotationEvent.orientation == ScreenOrientation.Portrait)?
      this.portraitScale:this.landscapeScale;
  }
}
