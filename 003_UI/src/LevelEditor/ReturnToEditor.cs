/*
 * Handles leaving or restarting test play. Return dispatches the return-scene event, and
 * ReloadLevel reloads the active scene on the scene service's level number. After each scene load,
 * it removes itself once the editor scene is active, and otherwise turns on row numbers in the
 * loaded level.
 */
using Model;
using UnityEngine;
using UnityEngine.SceneManagement;
using Service;

namespace LevelEditor
{
  public class ReturnToEditor : MonoBehaviour
  {
    public void Start()
    {
      SceneManager.sceneLoaded += OnSceneLoaded;
    }

    public void Return()
    {
      GlobalState.EventService.Dispatch(new TransitionToReturnSceneEvent());
    }

    public void ReloadLevel()
    {
      var sceneService = GlobalState.SceneService;
      var levelNumber = sceneService.LevelNumber;
      GlobalState.User.currentLevel = levelNumber;
      GlobalState.SceneService.TransitionToScene(SceneManager.GetActiveScene().name, true);
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
      var activeScene = SceneManager.GetActiveScene().name;
      // nameof yields the namespace name, "LevelEditor", which is compared with the active scene's
      // name.
      if (activeScene == nameof(LevelEditor))
      {
        // Unsubscribing before destroying keeps the static sceneLoaded event from calling into a
        // destroyed object.
        SceneManager.sceneLoaded -= OnSceneLoaded;
        Destroy(gameObject);
      }
      else
      {
        var level = FindObjectOfType<Level>();
        if (level != null)
        {
          level.AddModifier(LevelModifierType.DisplayRowNumbers);
        }
      }
    }
  }
}
