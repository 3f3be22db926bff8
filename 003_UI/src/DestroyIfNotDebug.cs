/*
 * Destroys the game object it is attached to during Awake.
 */
using UnityEngine;

public class DestroyIfNotDebug : MonoBehaviour
{
  void Awake()
  {
    Destroy(gameObject);
  }
}
