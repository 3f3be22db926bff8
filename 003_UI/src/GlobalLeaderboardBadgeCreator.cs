/*
 * Adds one leaderboard badge to a container in the normal game section once the global leaderboard
 * is enabled and has top positions. If these aren't ready at Start, it waits for a single
 * LeaderboardsLoadedEvent.
 */
using UnityEngine;
using Util;

public class GlobalLeaderboardBadgeCreator : MonoBehaviour
{
	[SerializeField] private GameObject badgePrefab;
	[SerializeField] private RectTransform contentContainer;

	private GameObject badge;
    
	private Service.GlobalLeaderboardService leaderboardService;

	private void Start()
	{
		if (SingletonBehaviour<GlobalState>.Instance.CurrentGameSection != GameSection.Normal)
			return;
		
		leaderboardService = GlobalState.GlobalLeaderboardService;
		
		if (leaderboardService.Enabled && leaderboardService.CurrentLeaderboardPositions != null)
			CreateBadge();
		else
			GlobalState.EventService.Persistent.AddEventHandler<LeaderboardsLoadedEvent>(OnLeaderboardLoaded);
	}
	
	private void OnLeaderboardLoaded(LeaderboardsLoadedEvent gameEvent)
	{
		// Unsubscribes on the first load event even if the badge isn't created then.
		GlobalState.EventService.RemoveEventHandler<LeaderboardsLoadedEvent>(OnLeaderboardLoaded);
		
		if (leaderboardService.Enabled && leaderboardService.CurrentLeaderboardPositions != null)
			CreateBadge();
	}
	
    private void CreateBadge()
    {
    	// The null check keeps repeated calls from making duplicate badges.
    	if (badge == null)
			badge = Instantiate(badgePrefab, contentContainer, false);
	}
	
	private void OnDestroy()
	{
		GlobalState.EventService.RemoveEventHandler<LeaderboardsLoadedEvent>(OnLeaderboardLoaded);
	}
}
