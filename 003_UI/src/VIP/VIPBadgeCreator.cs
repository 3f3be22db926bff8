/*
 * Puts a VIP badge into a container on the normal map. This happens only while the VIP service is
 * enabled and the user hasn't claimed the final reward.
 */
using UnityEngine;
using UnityEngine.UI;
using Util;

namespace VIP
{
  public class VIPBadgeCreator : MonoBehaviour
  {
    [SerializeField]
    private GameObject badgePrefab;
    [SerializeField]
    private RectTransform contentContainer;

    private GameObject badge;

    private void Start()
    {
      if (SingletonBehaviour<GlobalState>.Instance.CurrentGameSection == GameSection.Normal &&
       GlobalState.VIPService.Enabled && !GlobalState.User.vip.claimedFinalReward)
      {
        CreateBadge();
      }
    }

    private void CreateBadge()
    {
      badge = Instantiate(badgePrefab, contentContainer, false);

      // The handler is registered only when a badge exists. Claiming the final reward then removes
      // the badge without reloading the map.
      GlobalState.EventService.AddEventHandler<VIPClaimedFinalRewardEvent>(DestroyBadge);
    }

    private void DestroyBadge()
    {
      if (badge != null)
      {
        Destroy(badge);
      }
    }

    /// <summary>
    /// Unsubscribing is unconditional, so it also covers the case where Start never created a
    /// badge.
    /// </summary>
    private void OnDestroy()
    {
      GlobalState.EventService.RemoveEventHandler<VIPClaimedFinalRewardEvent>(DestroyBadge);
    }
  }
}
