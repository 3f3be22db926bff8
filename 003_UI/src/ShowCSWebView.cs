using UnityEngine;
using Util;
using UI.Popup;

public class ShowCSWebView : MonoBehaviour
{
	#region Serialized Variables
	[SerializeField]
	private string BaseURL;
	#endregion

	//Required to refresh the setting popup
	public void ShowPage() { 
		var app_version = "version=" + Application.version;
		// The social id loses its first two characters, and a null or empty id is sent as Guest.
		var platform_id = "fbid=" + (string.IsNullOrEmpty(gs.GS.Api.SocialId) ? "Guest" : gs.GS.Api.SocialId.Remove (0, 2));
		var user_id = "clientId=" + gs.GS.Api.ClientId;
		var device = "device=" + System.Uri.EscapeDataString (SystemInfo.deviceModel);
		var os = "os=" + System.Uri.EscapeDataString (SystemInfo.operatingSystem);

		var fullURL = string.Format ("{0}?{1}&{2}&{3}&{4}&{5}", this.BaseURL, app_version, platform_id, user_id, device, os);
		// The settings popup is queued as Next, so it reopens after the web view, since this
		// method closes it.
		var webViewConfig = new WebViewPopupConfig () {
			URL = fullURL,
			Next = new SettingsPopupConfig () {
				title = "Settings",
				userID = "ID: " + gs.GS.Api.ClientId,
				appVersion = "v" + Application.version
			}
		};
		
		GlobalState.PopupService.Enqueue (webViewConfig);
		
		// This component must sit under a SettingsPopup; otherwise GetComponentInParent returns
		// null and Close throws.
		var settingsPopup = this.GetComponentInParent<SettingsPopup> ();
		settingsPopup.Close ();
	}
}
