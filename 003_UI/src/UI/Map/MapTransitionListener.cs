/*
 * Handles GoToWorldEvent by storing the target world on the scene service, setting the map as the
 * return scene and transitioning to the map scene.
 */
using UnityEngine;

namespace UI.Map
{
	public class MapTransitionListener: MonoBehaviour
	{
		private static System.Action<GoToWorldEvent> goToWorldHandler;
		
		private void Start()
		{
			// Caches one static delegate, so every listener instance passes the same handler
			// object.
			GlobalState.EventService.AddEventHandler(goToWorldHandler ?? (goToWorldHandler = GoToWorld));
		}

		private static void GoToWorld(GoToWorldEvent gameEvent)
		{
			var sceneService = GlobalState.SceneService;
			sceneService.WorldID = gameEvent.worldID;
			sceneService.ReturnScene = "Scenes/Map";
		
			sceneService.TransitionToScene("Scenes/Map", true);
		}
	}
}
