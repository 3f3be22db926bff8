/*
 * Fills one VIP leaderboard row: name, or a localized "you" label for the local player, ordinal,
 * score, rank badge, final coin reward and portrait.
 */
using Leaderboard;
using UnityEngine;
using UnityEngine.UI;

namespace VIP
{
  public class VIPLeaderboardEntry : VIPEntryStyler
  {
    [Header("Leaderboard")]
    [SerializeField]
    private Text userName;
    [SerializeField]
    private Text progressText;
    [SerializeField]
    private Text ordinalPosition;
    [SerializeField]
    private Image portrait;
    [Header("Position Badges")]
    [SerializeField]
    private GameObject[] positionBadges;
    [Header("Rewards")]
    [SerializeField]
    private GameObject[] coinsContainer;
    [SerializeField]
    private Text coinsText;
    [Header("Localization")]
    [SerializeField]
    private string youLocalizationKey;

    /// <summary>
    /// True when this row's user id matches the VIP service's user.
    /// </summary>
    protected bool isYou;

    public virtual void Initialize(LeaderboardUser user)
    {
      isYou = user.id == GlobalState.VIPService.User.id;
      var name = user.GetName();
      userName.text = isYou ? GlobalState.TranslationService.GetTranslationForKey(youLocalizationKey) : name;
      ordinalPosition.text = user.OrdinalPosition;
      progressText.text = user.score.ToString();
      // rank is 0-based, and ranks past the array reuse the last badge. With 3 badges, rank 5
      // shows badge 2.
      var badge = user.rank >= positionBadges.Length ? positionBadges[positionBadges.Length - 1] : positionBadges[user.rank];
      if (badge != null)
      {
        badge.SetActive(true);
      }
      Style(isYou);

      SetRewards(user);

      // The portrait arrives through a callback, so it can show up after the rest of the row.
      GlobalState.LeaderboardService.GetProfilePicture(user, SetImage);
    }

    /// <summary>
    /// A null sprite leaves the prefab's default portrait in place.
    /// </summary>
    private void SetImage(Sprite obj)
    {
      if (obj != null)
      {
        portrait.sprite = obj;
      }
    }

    private void SetRewards(LeaderboardUser user)
    {
      // FinalUserRewards is keyed by 1-based position, so rank 0 looks up key 1.
      var position = ((int)user.rank) + 1;
      if (GlobalState.VIPService.FinalUserRewards.ContainsKey(position))
      {
        var reward = GlobalState.VIPService.FinalUserRewards[position];
        if (reward != null)
        {
          // Every coin container is hidden first, so only the one picked below is shown.
          foreach (var item in coinsContainer)
          {
            item.SetActive(false);
          }
          foreach (var item in reward.rewards)
          {
            if (item.amount > 0)
            {
              // Containers are chosen by rank and clamped to the last one. If several rewards are
              // positive, the text shows the last amount.
              coinsContainer[(int)Mathf.Min(user.rank, coinsContainer.Length - 1)].SetActive(true);
              coinsText.text = item.amount.ToString();
              coinsText.transform.parent.gameObject.SetActive(true);
            }
          }
        }
      }
    }
  }
}
