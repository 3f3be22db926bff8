/*
 * Enables one set of components and disables the other whenever the device switches between
 * portrait and landscape. At Start it subscribes to DeviceRotationEvent on GlobalState's event
 * service and applies the listener's current orientation at once, and OnDestroy unsubscribes. Each
 * set is a serialized array plus a public list that other code can add to. Without a GlobalState
 * instance nothing is subscribed or applied.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DeviceOrientation
{
  [ExecuteInEditMode]
  public sealed class DeviceRotationAssetHandler : MonoBehaviour
  {
    [SerializeField]
    private MonoBehaviour[] portraitModeAssets;

    [SerializeField]
    private MonoBehaviour[] landscapeModeAssets;

    /// <summary>
    /// Start replaces this list with an empty one after the first layout pass, so inspector entries
    /// are toggled only in that pass, and entries added later follow every later event.
    /// </summary>
    [SerializeField]
    public List<MonoBehaviour> auxPortraitModeAssets;

    [SerializeField]
    public List<MonoBehaviour> auxLandscapeModeAssets;

    private void Start()
    {
      if (Util.SingletonBehaviour<GlobalState>.Instance != null)
      {
        GlobalState.EventService.AddEventHandler<DeviceRotationEvent>(this.SetLayoutByOrientation);
        // Applies the current orientation right away, because no event arrives until the device
        // actually rotates.
        this.SetLayoutByOrientation(new DeviceRotationEvent(Util.SingletonBehaviour<GlobalState>.Instance.GetComponent<DeviceRotationListener>().screenOrientation));
      }
      this.auxPortraitModeAssets = new List<MonoBehaviour>();
      this.auxLandscapeModeAssets = new List<MonoBehaviour>();
    }

    private void OnDestroy()
    {
      //NOTE: In the level editor scene we don't have the GlobalState object, so adding a safety
      //if for this moment.
      if (Util.SingletonBehaviour<GlobalState>.Instance != null)
      {
        GlobalState.EventService.RemoveEventHandler<DeviceRotationEvent>(this.SetLayoutByOrientation);
      }
    }

    /// <summary>
    /// Disables the outgoing set before enabling the incoming one, so a component listed in both
    /// sets ends up enabled. Any orientation other than Portrait takes the landscape branch.
    /// </summary>
    private void SetLayoutByOrientation(DeviceRotationEvent rotationEvent)
    {
      //Portrait mode
      if (rotationEvent.orientation == ScreenOrientation.Portrait)
      {
        foreach(MonoBehaviour ev in landscapeModeAssets)
        {
          ev.enabled = false;
        }

        foreach(MonoBehaviour ev in auxLandscapeModeAssets)
        {
          ev.enabled = false;
        }

        foreach(MonoBehaviour ev in portraitModeAssets)
        {
          ev.enabled = true;
        }

        foreach(MonoBehaviour ev in auxPortraitModeAssets)
        {
          ev.enabled = true;
        }
      }
      //Landscape mode
      else
      {
        foreach(MonoBehaviour ev in portraitModeAssets)
        {
          ev.enabled = false;
        }

        foreach(MonoBehaviour ev in auxPortraitModeAssets)
        {
          ev.enabled = false;
        }

        foreach(MonoBehaviour ev in landscapeModeAssets)
        {
          ev.enabled = true;
        }

        foreach(MonoBehaviour ev in auxLandscapeModeAssets)
        {
          ev.enabled = true;
        }
      }
    }

    /// <summary>
    /// Decides by screen size alone, not by the tracked orientation, and a square screen counts as
    /// portrait.
    /// </summary>
    public static bool OnLandscapeMode()
    {
      return Screen.height < Screen.width;
    }
  }
}
