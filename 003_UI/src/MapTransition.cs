/*
 * Turns world navigation into GoToWorldEvent dispatches. The next and previous steps go one world
 * either way from the loader's current WorldID.
 */
using UI.Map;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MapTransition : MonoBehaviour
{
	[SerializeField] private MapChunkLoader mapLoader;

	public void GoToNextWorld()
	{
		GoToWorld(mapLoader.WorldID + 1);
	}

	public void GoToPreviousWorld()
	{
		GoToWorld(mapLoader.WorldID - 1);
	}

	/// <summary>
	/// Static, so callers with no MapTransition instance can request any world ID.
	/// </summary>
	public static void GoToWorld(int worldID)
	{
		GlobalState.EventService.Dispatch(new GoToWorldEvent(worldID));
	}
}
