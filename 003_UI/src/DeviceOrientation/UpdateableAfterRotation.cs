/*
 * Base component whose UpdateAfterRotation does nothing, meant to be overridden by subclasses.
 */
using UnityEngine;

namespace DeviceOrientation
{
  public class UpdateableAfterRotation : MonoBehaviour
  {
    public virtual void UpdateAfterRotation()
    {
    }
  }
}
