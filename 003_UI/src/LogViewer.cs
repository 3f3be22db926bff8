using UnityEngine;

/// <summary>
/// Empty MonoBehaviour with no fields or methods, so attaching it has no effect.
/// </summary>
public class LogViewer : MonoBehaviour {
}
