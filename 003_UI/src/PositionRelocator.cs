/*
 * Moves this object to one of two local positions by orientation, applying the current one at
 * Start and then on every DeviceRotationEvent. On GPXL screens and on 1125x2436 screens in either
 * orientation it does not subscribe and keeps its scene position.
 */
using UnityEngine;
using Util;
using DeviceOrientation;

public class PositionRelocator : MonoBehaviour
{
  [SerializeField]
  private Vector3 portraitPosition;

  [SerializeField]
  private Vector3 landscapePosition;

  protected void Start()
  {
    if(GPXL.runningOnGooglePixel)
    {
      return;
    }

    if(Screen.width == 1125 && Screen.height == 2436 ||
        Screen.height == 1125 && Screen.width == 2436)
    {
      return;
    }

    GlobalState.EventService.AddEventHandler<DeviceRotationEvent>(this.SetLayoutByOrientation);
    // Applies the current orientation at once, since events arrive only on a later switch.
    this.SetLayoutByOrientation(new DeviceRotationEvent(Util.SingletonBehaviour<GlobalState>.
      Instance.GetComponent<DeviceRotationListener>().screenOrientation));
  }

  protected void OnDestroy()
  {
    GlobalState.EventService.RemoveEventHandler<DeviceRotationEvent>(this.SetLayoutByOrientation);
  }

  /// <summary>
  /// Any orientation other than Portrait gets landscapePosition.
  /// </summary>
  private void SetLayoutByOrientation(DeviceRotationEvent rotationEvent)
  {
    this.transform.localPosition = (rotationEvent.orientation == ScreenOrientation.Portrait)?
      this.portraitPosition:this.landscapePosition;
  }
}
