/*
 * Keeps its object across scene loads until DestroyOnCommand removes it.
 */
using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour
{
  public void DestroyOnCommand(float delay)
  {
    Destroy (gameObject, delay);
  }

  protected void Awake() {
    DontDestroyOnLoad(gameObject);
  }
}
