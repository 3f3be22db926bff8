/*
 * Switches game speed between normal and double by setting Time.timeScale.
 */
using UnityEngine;

public class TimeScaleChanger : MonoBehaviour
{
  private const float FAST_SCALE = 2;

  public void ToggleTimeScale()
  {
    // Any scale that is not about 1, such as 0 or 2, goes back to 1; only 1 goes to 2.
    ChangeTimeScale((Mathf.Approximately(Time.timeScale, 1)) ? FAST_SCALE : 1);
  }

  public void ChangeTimeScale(float scale)
  {
    Time.timeScale = scale;
  }
}
