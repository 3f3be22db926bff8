/*
 * Holds one feed share's recipient, link, texts, picture, media source and result callback, plus a
 * friend's basic id, name and URL.
 */
using System;
using Facebook.Unity;

namespace Social
{
	public struct FBFeedShareData
	{
		public string toId;
		public Uri link;
		public string linkName;
		public string linkCaption;
		public string linkDescription;
		public Uri picture;
		public string mediaSource;
		public FacebookDelegate<IShareResult> callback;

		/// <summary>
		/// Every argument is optional: strings default to empty, the two Uri values and the
		/// callback to null.
		/// </summary>
		public FBFeedShareData(
			string toId = "",
			Uri link = null,
			string linkName = "",
			string linkCaption = "",
			string linkDescription = "",
			Uri picture = null,
			string mediaSource = "",
			FacebookDelegate<IShareResult> callback = null)
		{
			this.toId = toId;
			this.link = link;
			this.linkName = linkName;
			this.linkCaption = linkCaption;
			this.linkDescription = linkDescription;
			this.picture = picture;
			this.mediaSource = mediaSource;
			this.callback = callback;
		}
	}

	/// <summary>
	/// All fields are readonly, so a friend record cannot change after construction.
	/// </summary>
	public class FBFriendBaseInfo
	{
		public readonly string ID;
		public readonly string Name;
		public readonly string URL;

		public FBFriendBaseInfo(string ID, string name, string url)
		{
			this.ID = ID;
			Name = name;
			URL = url;
		}
	}
}
