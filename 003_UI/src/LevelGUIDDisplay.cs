/*
 * At Start, and only when the development config flag is set, shows the GUID of the level data
 * that the scene service holds as the next level; otherwise the text stays as it is in the scene.
 */
using UnityEngine;
using UnityEngine.UI;
using Model;

public class LevelGUIDDisplay : MonoBehaviour
{
  [SerializeField]
  private Text guidText;

  private void Start()
  {
    if (Util.SingletonBehaviour<GlobalState>.Instance.Config.development)
    {
      guidText.gameObject.SetActive(true);
      Service.SceneService sceneService = GlobalState.SceneService;
      LevelData levelData = LevelData.FromJSON(sceneService.LevelNumber, sceneService.NextLevelData);
      guidText.text = levelData.GUID;
    }
  }
}
