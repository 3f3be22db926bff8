/*
 * Builds the global and friends leaderboard lists inside a popup from data the global leaderboard
 * service already holds. Start builds both lists of spawned row objects and then shows the global
 * one. The two tab handlers switch tabs by activating one list and deactivating the other. Each
 * list also tracks the current player's row, and when the player is not among the loaded users, an
 * extra row is built with its first child moved to a container outside the scroll content. Without
 * a Facebook login the friends tab holds a single connect row, and a successful connect destroys
 * both lists and rebuilds them once the loaded events arrive.
 */
using System;
using System.Collections.Generic;
using Leaderboard;
using TMPro;
using UI.Popup;
using UnityEngine;
using UnityEngine.UI;

public class GlobalLeaderboardPopulator : Popup
{
    [SerializeField]
    private Transform content;

    [SerializeField]
    private ScrollRect scroll;

    [SerializeField]
    private Transform outsideContent;

    [SerializeField]
    private GameObject entryPrefab;

    [SerializeField]
    private GameObject entryFacebookPrefab;

    /// <summary>
    /// Set in Start before either Init method runs, because both read the current positions from
    /// it.
    /// </summary>
    private Service.GlobalLeaderboardService service;
    /// <summary>
    /// Every row object on the friends tab, including any detached outside row, so that one
    /// SetActive pass shows or hides the whole tab.
    /// </summary>
    private List<GameObject> friendsEntries;
    /// <summary>
    /// The current player's row on the friends tab; it stays null until a row matching the player's
    /// id is built.
    /// </summary>
    private GameObject youOutsideFriends;

    /// <summary>
    /// Global-tab counterpart of friendsEntries, rebuilt as a new list by InitGlobalLeaderboard.
    /// </summary>
    private List<GameObject> globalEntries;
    private GameObject youOutsideGlobal;

    public void OnGlobalLeaderboard()
    {
        ActiveEntries(globalEntries, true);
        ActiveEntries(friendsEntries, false);
    }

    public void OnFriendLeaderboard()
    {
        ActiveEntries(globalEntries, false);
        ActiveEntries(friendsEntries, true);
    }

    void Start()
    {
        service = GlobalState.GlobalLeaderboardService;

        // Both lists are built up front so that switching tabs only toggles existing rows and
        // never spawns new ones.
        InitFriendLeaderboard();
        InitGlobalLeaderboard();

        OnGlobalLeaderboard();
    }

    void LoadUsers(List<LeaderboardUser> users, List<GameObject> entrieList, ref GameObject outsideUser)
    {
		foreach (var user in users)
		{
            CreateEntry(user, entrieList, ref outsideUser);
		}
	}

    void CreateEntry(LeaderboardUser user, List<GameObject> entryList, ref GameObject outsideUser, bool isOutsideTop = false)
    {
        // The player is matched by social id when one is set and by client id otherwise.
        bool isCurrentUser = user.id == (string.IsNullOrEmpty(gs.GS.Api.SocialId) ? gs.GS.Api.ClientId : gs.GS.Api.SocialId);
        
        // Users with a score of zero get no row, except the current player, who always gets one.
        if (user.score > 0 || isCurrentUser)
        {
            GameObject entryObject = Instantiate(entryPrefab, content);
            entryObject.transform.localScale = Vector3.one;

            // Only the first matching row is kept, so a second entry for the player does not
            // replace it.
            if (outsideUser == null)
            {
                if (isCurrentUser)
                {
                    outsideUser = entryObject;
                }
            }

            GlobalLeaderboardEntry entry = entryObject.GetComponent<GlobalLeaderboardEntry>();
            entry.Initialize(user);
            entryList.Add(entryObject);

            // For the extra player row, child 0 is moved into outsideContent and also added to the
            // list; without that add it would stay visible after a tab switch.
            if (isOutsideTop)
            {
                Transform entryPosition = entryObject.transform.GetChild(0);
                entryPosition.parent = outsideContent;
                entryPosition.localScale = Vector3.one;
                entryList.Add(entryPosition.gameObject);
            }
        }
    }

    private void InitFriendLeaderboard()
    {
        friendsEntries = new List<GameObject>();

        Service.FBService fbService = GlobalState.Instance.Services.Get<Service.FBService>();

        // When logged in, the friends data must already be loaded; if it is null, an error is
        // logged and the tab stays empty.
        if (fbService.LoggedIn)
        {
            if (service.CurrentLeaderboardFriendsPositions != null)
            {
                List<LeaderboardUser> users = service.CurrentLeaderboardFriendsPositions.users;
                LoadUsers(users, friendsEntries, ref youOutsideFriends);
                // The player was not among the loaded friends, so the service's own record for the
                // player is added as a detached row.
                if (youOutsideFriends == null)
                {
                    CreateEntry(GlobalState.GlobalLeaderboardService.User, friendsEntries, ref youOutsideFriends, true);
                }
            }
            else
            {
                Debug.LogError("Unable to load social leaderboard");
            }
        }
        else 
        {
            // Not logged in: the tab shows one connect row, whose callback is OnConnect.
            GameObject entryObject = Instantiate(entryFacebookPrefab, content);
            FacebookConnectEntry entry = entryObject.GetComponent<FacebookConnectEntry>();
            entry.Initialize(OnConnect);
            friendsEntries.Add(entryObject);
        }
    }

    private void OnConnect(bool isConnect)
    {
        if (isConnect)
        {
            // On a successful connect, the rows of both tabs are destroyed and both lists emptied
            // before waiting for fresh friends and global data.
            ClearList(friendsEntries);
            ClearList(globalEntries);

            GlobalState.EventService.Persistent.AddEventHandler<LeaderboardsFriendsLoadedEvent>(OnFBFriendsLoaded);
            GlobalState.EventService.Persistent.AddEventHandler<LeaderboardsLoadedEvent>(OnTopLoaded);
        }
    }

    private void OnFBFriendsLoaded(LeaderboardsFriendsLoadedEvent gameEvent)
    {
        GlobalState.EventService.RemoveEventHandler<LeaderboardsFriendsLoadedEvent>(OnFBFriendsLoaded);
        InitFriendLeaderboard();
        // After the rebuild, the friends tab is the one shown.
        OnFriendLeaderboard();
    }

    private void OnTopLoaded(LeaderboardsLoadedEvent gameEvent)
    {
        GlobalState.EventService.RemoveEventHandler<LeaderboardsLoadedEvent>(OnTopLoaded);
        InitGlobalLeaderboard();
        // The rebuilt global rows start hidden, which keeps the friends tab in front.
        ActiveEntries(globalEntries, false);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GlobalState.EventService.RemoveEventHandler<LeaderboardsFriendsLoadedEvent>(OnFBFriendsLoaded);
        GlobalState.EventService.RemoveEventHandler<LeaderboardsLoadedEvent>(OnTopLoaded);
    }

    private void ClearList(List<GameObject> list)
    {
        foreach (var item in list)
        {
            Destroy(item);
        }
        list.Clear();
    }

	private void InitGlobalLeaderboard()
	{
		// Each build starts a new list, so any old rows must already have been cleared.
		globalEntries = new List<GameObject>();

		if (service.CurrentLeaderboardPositions != null)
		{
			List<LeaderboardUser> users = service.CurrentLeaderboardPositions.users;
			LoadUsers(users, globalEntries, ref youOutsideGlobal);
            if (youOutsideGlobal == null)
            {
                CreateEntry(GlobalState.GlobalLeaderboardService.User, globalEntries, ref youOutsideGlobal, true);
            }
		}
		else
		{
			Debug.LogError("Unable to load global leaderboard");
		}
	}

    void ActiveEntries(List<GameObject> entries, bool active)
    {
        // A null list is accepted, so toggling a tab that was never built does nothing.
        if (entries != null)
        {
            foreach (var entry in entries)
            {
                entry.SetActive(active);
            }
        }
    }

    void SnapTo(RectTransform target)
    {
        Canvas.ForceUpdateCanvases();

        RectTransform contentRT = content as RectTransform;

        var height = scroll.GetComponent<RectTransform>().rect.height;
        Vector2 yPos = scroll.transform.InverseTransformPoint(target.position);
        var yPosAbsolute = System.Math.Abs(yPos.y);
        float pos = (float) yPosAbsolute - height / 2;
        var endPos = System.Math.Min(System.Math.Max(pos, 0), contentRT.rect.height - height);

        contentRT.localPosition = new Vector2(0, endPos);
    }
}
