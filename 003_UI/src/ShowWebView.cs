/*
 * Opens the serialized URL with Application.OpenURL; both public methods behave the same.
 */
using UnityEngine;
using Util;
using UI.Popup;

public class ShowWebView : MonoBehaviour
{
	#region Serialized Variables
	[SerializeField]
	private string targetURL;
	#endregion

	public void ShowPage()
	{
		Application.OpenURL(this.targetURL);
	}
	
	public void OnPrivacyPolicyButtonClicked()
	{
		Application.OpenURL(targetURL);
	}
}
