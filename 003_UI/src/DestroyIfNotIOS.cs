/*
 * Destroys its game object as soon as the component wakes.
 */
using UnityEngine;

public class DestroyIfNotIOS : MonoBehaviour
{
  void Awake()
  {
    Destroy(gameObject);
  }
}
