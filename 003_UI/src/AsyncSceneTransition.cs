using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Responsible for transition the loading of a new scene
/// </summary>
public class AsyncSceneTransition : MonoBehaviour
{
	/// <summary>
	/// Activates the transition.
	/// </summary>
    public void TriggerSceneTransition()
	{
		// Lets the scene service finish a scene load that is being held back.
		GlobalState.SceneService.AllowTransition();
	}
}
