/*
 * Holds everything one app request needs: message, Open Graph action and object id, recipient ids,
 * extra data, title and result callback, passed together to the FBService.
 */
using System.Collections.Generic;
using Facebook.Unity;

namespace Social
{
	public struct FBAppRequestData
	{
		public string message;
		public OGActionType actionType;
		public string objectId;
		public IEnumerable<string> friendList;
		public string data;
		public string title;
		public FacebookDelegate<IAppRequestResult> callback;

		/// <summary>
		/// When omitted, data and title default to empty strings and callback to null.
		/// </summary>
		public FBAppRequestData(
			string message,
			OGActionType actionType,
			string objectId,
			IEnumerable<string> friendList,
			string data = "",
			string title = "",
			FacebookDelegate<IAppRequestResult> callback = null)
		{
			this.message = message;
			this.actionType = actionType;
			this.objectId = objectId;
			this.friendList = friendList;
			this.data = data;
			this.title = title;
			this.callback = callback;
		}
	}
}
