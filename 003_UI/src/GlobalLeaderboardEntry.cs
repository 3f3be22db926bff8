/*
 * Fills one leaderboard row from a LeaderboardUser: the name or a localized "you" label, the
 * ordinal, the scores, a rank badge and a profile picture fetched asynchronously. Re-enabling an
 * initialized row reapplies the style and fetches the picture again.
 */
using gs;
using Leaderboard;
using Service;
using UnityEngine;
using UnityEngine.UI;

public class GlobalLeaderboardEntry : GlobalLeaderboardEntryStyler
{
	[Header("Leaderboard")] 
	[SerializeField] Text userName;
	[SerializeField] Text progressText;
	[SerializeField] Text ordinalPosition;
	[SerializeField] Text levelProgressText;
        
	[SerializeField] private Image portrait;
	
	[Header("Position Badges")]
	[SerializeField] GameObject[] positionBadges;
	
	[Header("Localization")]
	[SerializeField] string youLocalizationKey;
	
	protected bool isYou;
	
	bool initialized;
	LeaderboardUser mUser;
	
	private void Start()
	{
		initialized = false;
	}

	public virtual void Initialize(LeaderboardUser user)
	{
		// Falls back to ClientId when SocialId is null or empty.
		isYou = user.id == (string.IsNullOrEmpty(GS.Api.SocialId) ? GS.Api.ClientId : GS.Api.SocialId);
		
		initialized = true;
		mUser = user;
		string name = user.GetName();
		
		userName.text = isYou ? GlobalState.TranslationService.GetTranslationForKey(youLocalizationKey) : name;
		ordinalPosition.text = mUser.OrdinalPosition;

		progressText.text = mUser.secondaryScore.ToString();
		// The player's own row shows the local maxLevel instead of the server score.
		levelProgressText.text = isYou ? GlobalState.User.maxLevel.ToString() : mUser.score.ToString();

		// Ranks past the array use the last badge; e.g. with 4 badges, rank 7 activates
		// positionBadges[3].
		GameObject positionObject = mUser.rank >= positionBadges.Length ? positionBadges[positionBadges.Length - 1] : positionBadges[mUser.rank];
        
		if(positionObject != null)
			positionObject.SetActive(true);
		
		Style(isYou);
		
		GlobalState.LeaderboardService.GetProfilePicture(mUser, SetImage);
	}

	private void SetImage(Sprite obj)
	{
		if (obj != null)
		{
			portrait.sprite = obj;
		}
	}

	private void OnEnable()
	{
		if (initialized)
		{
			Style(isYou);
			GlobalState.LeaderboardService.GetProfilePicture(mUser, SetImage);
		}
			
	}

	public bool IsYou
	{
		get { return isYou; }
	}
}
