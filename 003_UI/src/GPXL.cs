/*
 * Reports whether the screen matches one of a few fixed pixel sizes or one exact width-to-height
 * ratio, reading Screen on every call.
 */
using UnityEngine;

public class GPXL
{
  public static bool runningOnGooglePixel
  {
    get {
      float screenRatioDif = (float) Screen.width / (float) Screen.height;

      // The size checks are portrait only: 1440x2880 matches but 2880x1440 does not. The ratio
      // test is an exact float comparison.
      return (Screen.height == 2880 && Screen.width == 1440) ||
           (screenRatioDif == 0.4864865f) ||
           (Screen.height == 2240 && Screen.width == 1080) ||
           (Screen.height == 2160 && Screen.width == 1080);
    }
  }
}
