using UnityEngine;

namespace DeviceOrientation {
  /// <summary>
  /// Declares a function to be called when screen orientation is changed.
  /// </summary>
  public class UpdateableAfterRotation : MonoBehaviour {
    /// <summary>
    /// Triggered after the orientation is changed.
    /// </summary>
    public virtual void UpdateAfterRotation() {
    }
  }
}
