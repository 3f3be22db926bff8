/*
 * Shows or hides its own object from the Facebook login state. It checks once at Start, again on
 * each login or logout event, and removes both handlers on destroy.
 */
using Service;
using Social;
using UnityEngine;
using Util;

public class HidingFBButton : MonoBehaviour
{
	[SerializeField] private bool loginHideState;

	public void Start()
	{
		var eventService = GlobalState.EventService;
		eventService.AddEventHandler<FBLoginEvent>(OnLogin);
		eventService.AddEventHandler<FBLogoutEvent>(OnLogout);

		HideIfNeeded(GlobalState.Instance.Services.Get<FBService>().LoggedIn);
	}

	private void OnDestroy()
	{
		var eventService = GlobalState.EventService;
		eventService.RemoveEventHandler<FBLoginEvent>(OnLogin);
		eventService.RemoveEventHandler<FBLogoutEvent>(OnLogout);
	}

	protected void HideIfNeeded(bool isLoggedIn)
	{
		// Despite the name, the XOR is the active state: with loginHideState false the object is
		// active only while logged in, with it true only while logged out.
		bool shouldHide = isLoggedIn ^ loginHideState;
		this.gameObject.SetActive(shouldHide);
	}

	protected void OnLogin(FBLoginEvent gameEvent)
	{
		HideIfNeeded(gameEvent.Success);
	}

	protected void OnLogout()
	{
		HideIfNeeded(false);
	}
}
