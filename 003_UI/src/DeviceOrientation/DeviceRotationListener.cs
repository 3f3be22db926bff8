/*
 * Tracks the screen orientation as either Portrait or LandscapeLeft and decides whether the device
 * counts as a tablet. Initialize must run first to set both. TryToEnableTabletMode and
 * SetRotationActive then unlock autorotation, but only on tablets. While rotation is enabled,
 * Update polls Screen.orientation and dispatches a DeviceRotationEvent on each switch, which the
 * relocator and asset handler components consume. runningOnTablet is static, so all instances
 * share it.
 */
using UnityEngine;
using Util;

namespace DeviceOrientation
{
  public class DeviceRotationListener : MonoBehaviour
  {
    public ScreenOrientation screenOrientation { get; set; }

    public void Initialize()
    {
      // Both landscape sides collapse to LandscapeLeft, and every other value, including
      // upside-down portrait, counts as Portrait.
      if(Screen.orientation == ScreenOrientation.LandscapeLeft 
        || Screen.orientation == ScreenOrientation.LandscapeRight)
      {
        this.screenOrientation = ScreenOrientation.LandscapeLeft;
      }
      else
      {
        this.screenOrientation = ScreenOrientation.Portrait;
      }

      // A short side over long side ratio of at most 0.7 means a phone. Example: 1080x1920 in
      // portrait gives 0.5625, a phone, while 1536x2048 gives 0.75, a tablet.
      if(
        (screenOrientation == ScreenOrientation.Portrait
        && (float)Screen.width / Screen.height <= 0.7f)
        || 
        (screenOrientation == ScreenOrientation.LandscapeLeft
        && (float)Screen.height / Screen.width <= 0.7f)
      )
      {
        runningOnTablet = false;
      }
      else
      {
        runningOnTablet = true;
      }

      // Screens that GPXL matches never count as tablets, whatever their ratio.
      if(GPXL.runningOnGooglePixel)
      {
        runningOnTablet = false;
      }
    }
    
    public void TryToEnableTabletMode()
    {
      //In case the device is not a tablet
      if(!runningOnTablet)
      {
          return;
      }

      // Runs one frame later through FrameUtil. SetRotationActive(true) repeats the same Screen
      // settings and then checks the orientation.
      FrameUtil.OnNextFrame(() => 
      {
        Screen.autorotateToPortrait = true;
        Screen.autorotateToPortraitUpsideDown = true;
        Screen.autorotateToLandscapeLeft = true;
        Screen.autorotateToLandscapeRight = true;

        Screen.orientation = ScreenOrientation.AutoRotation;

        SetRotationActive(true);
      });
    }

    private void Update()
    {
      //If tablet in game or normal device in ADS.
      if(GlobalState.UnityAdsService.AdsVideoLaunched || (runningOnTablet && rotationEnabled))
      {
        // Polling needs rotationEnabled, which only SetRotationActive sets, and only on a tablet.
        if(rotationEnabled)
        {
          CheckDeviceOrientation();
        }
      }
    }

    public void SetRotationActive(bool active)
    {
      //In case the device is not a tablet
      if(!runningOnTablet)
      {
          return;
      }

      rotationEnabled = active;

      if(rotationEnabled)
      {
        Screen.autorotateToPortrait = true;
        Screen.autorotateToPortraitUpsideDown = true;
        Screen.autorotateToLandscapeLeft = true;
        Screen.autorotateToLandscapeRight = true;

        Screen.orientation = ScreenOrientation.AutoRotation;

        runningOnTablet = true;

        CheckDeviceOrientation();
      }
      else
      {
        Screen.autorotateToPortrait = false;
        Screen.autorotateToPortraitUpsideDown = false;
        Screen.autorotateToLandscapeLeft = false;
        Screen.autorotateToLandscapeRight = false;

        // Locks the screen back to the last tracked orientation.
        Screen.orientation = screenOrientation;
      }
    }

    /// <summary>
    /// Changes only the stored value. No event is sent and the screen does not rotate, so the next
    /// check compares against this value.
    /// </summary>
    public void ForceScreenOrientation(ScreenOrientation orientation)
    {
      screenOrientation = orientation;
    }

    private void CheckDeviceOrientation()
    {
      ScreenOrientation newOrientation = Screen.orientation;

      if(newOrientation == ScreenOrientation.LandscapeLeft || newOrientation == ScreenOrientation.LandscapeRight)
      {
        newOrientation = ScreenOrientation.LandscapeLeft;
      }
      else
      {
        newOrientation = ScreenOrientation.Portrait;
      }

      //Dispatch event in case of changing from portrait to landscape or viceversa.
      if(newOrientation != screenOrientation)
      {
        screenOrientation = newOrientation;
        DeviceRotationEvent evt = new DeviceRotationEvent(screenOrientation);
        GlobalState.EventService.Dispatch(evt);
      }
    }

    private bool rotationEnabled;

    /// <summary>
    /// Set by Initialize and false until Initialize runs.
    /// </summary>
    public static bool runningOnTablet {get; private set;}
  }
}
