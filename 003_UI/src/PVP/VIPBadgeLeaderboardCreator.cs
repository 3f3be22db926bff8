/*
 * Adds a badge prefab to a container, but only when the game is in the VIP section.
 */
using UnityEngine;
using UnityEngine.UI;
using Util;

namespace PVP
{
  public class VIPBadgeLeaderboardCreator : MonoBehaviour
  {
    [SerializeField]
    private GameObject badgePrefab;
    [SerializeField]
    private RectTransform contentContainer;

    private GameObject badge;

    private void Start()
    {
      if (SingletonBehaviour<GlobalState>.Instance.CurrentGameSection == GameSection.Vip)
      {
        CreateBadge();
      }
    }

    private void CreateBadge()
    {
      badge = Instantiate(badgePrefab, contentContainer, false);
    }

    private void DestroyBadge()
    {
      if (badge != null)
      {
        Destroy(badge);
      }
    }
  }
}
