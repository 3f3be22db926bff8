/*
 * Login button that turns itself off if already logged in at Start, or when a read-permission
 * login it started succeeds; a failed login leaves it visible.
 */
using Service;
using UnityEngine;
using Util;

public class HidingFBLoginButton : MonoBehaviour
{
	public void Start()
	{
		if (GlobalState.Instance.Services.Get<FBService>().LoggedIn)
		{
			gameObject.SetActive(false);
		}
	}

	public void LoginPressed()
	{
		GlobalState.Instance.Services.Get<FBService>().LoginWithReadPermissions(LoginResult);
	}

	private void LoginResult(bool isLoggedIn)
	{
		if (isLoggedIn)
		{
			gameObject.SetActive(false);
		}
	}
}
