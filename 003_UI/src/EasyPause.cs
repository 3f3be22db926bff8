/*
 * A component that only holds a configurable key code, pauseKey.
 */
using UnityEngine;

public class EasyPause : MonoBehaviour
{
  public KeyCode pauseKey;
}
