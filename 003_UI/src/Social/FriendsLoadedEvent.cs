/*
 * Friend-list loaded events; the subclass type tells game friends from invitable friends, and the
 * list is stored as passed, without a copy.
 */
using System.Collections.Generic;

namespace Social
{
	public abstract class FriendsLoadedEvent : GameEvent
	{
		public List<FBFriendBaseInfo> friends;

		protected FriendsLoadedEvent(List<FBFriendBaseInfo> friends)
		{
			this.friends = friends;
		}
	}

	public class GameFriendsLoadedEvent : FriendsLoadedEvent
	{
		public GameFriendsLoadedEvent(List<FBFriendBaseInfo> friends) : base(friends) {}
	}

	public class InvitableFriendsLoadedEvent : FriendsLoadedEvent
	{
		public InvitableFriendsLoadedEvent(List<FBFriendBaseInfo> friends) : base(friends) {}
	}
}
