/*
 * Facebook button that logs the user out through the FBService.
 */
using Service;
using Social;
using UnityEngine;
using Util;

public class FBLogoutButton : HidingFBButton
{
	public void Logout()
	{
		GlobalState.Instance.Services.Get<FBService>().LogOut();
	}
}
