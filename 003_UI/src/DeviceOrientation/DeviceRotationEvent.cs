/*
 * Event that carries the orientation the screen switched to; the listener only ever creates it
 * with Portrait or LandscapeLeft.
 */
using UnityEngine;

namespace DeviceOrientation
{
  public sealed class DeviceRotationEvent: GameEvent
  {
    public DeviceRotationEvent(ScreenOrientation screenOrientation)
    {
      this.orientation = screenOrientation;
    }

    public ScreenOrientation orientation { get; private set; }
  }
}
