/*
 * Sends life gifts, life requests and invitations to a set of friend ids through the FBService
 * held by the global state. Each public method picks an object id and an action type (SEND or
 * ASKFOR), builds an FBAppRequestData from them, and passes it to AppRequest.
 */
using System;
using Facebook.Unity;
using Service;
using Util;

namespace Social
{
	public static class AppRequestHelper
	{
		/// <summary>
		/// The send-life and ask-life keys hold equal strings, so those two requests differ only in
		/// their action type.
		/// </summary>
		private const string OG_SEND_LIFE_KEY = "YOUR_OG_LIFE_OBJECT_ID";
		private const string OG_INVITE_KEY = "YOUR_OG_INVITE_OBJECT_ID";
		private const string OG_ASK_LIFE_KEY = "YOUR_OG_LIFE_OBJECT_ID";

		public static void AskLifeAppRequest( string message, string[] ids, Action<IAppRequestResult> callback = null )
		{
			SingletonBehaviour<GlobalState>.Instance.Services.Get<FBService>().AppRequest( ConstructAskData(OG_ASK_LIFE_KEY, message, ids, callback), false );
		}

		public static void SendLifeAppRequest( string message, string[] ids, Action<IAppRequestResult> callback = null )
		{
			SingletonBehaviour<GlobalState>.Instance.Services.Get<FBService>().AppRequest( ConstructSendData(OG_SEND_LIFE_KEY, message, ids, callback), false );
		}

		public static void SendInviteAppRequest( string message, string[] ids, Action<IAppRequestResult> callback = null )
		{
			SingletonBehaviour<GlobalState>.Instance.Services.Get<FBService>().AppRequest( ConstructSendData(OG_INVITE_KEY, message, ids, callback), false );
		}

		private static FBAppRequestData ConstructSendData( string key, string message, string[] ids, Action<IAppRequestResult> callback )
		{
			return ConstructAppRequestData( key, OGActionType.SEND, message, ids, callback );
		}

		private static FBAppRequestData ConstructAskData( string key, string message, string[] ids, Action<IAppRequestResult> callback )
		{
			return ConstructAppRequestData( key, OGActionType.ASKFOR, message, ids, callback );
		}

		private static FBAppRequestData ConstructAppRequestData( string key, OGActionType ogType, string message, string[] ids, Action<IAppRequestResult> callback )
		{
			// data and title are left empty; the lambda adapts the optional Action to a
			// FacebookDelegate and turns a null callback into a no-op, so the request always
			// carries a delegate.
			return new FBAppRequestData(
				message,
				ogType,
				key,
				ids,
				string.Empty,
				string.Empty,
				result => {
					if( callback != null )
						callback( result );
				}
			);
		}
	}
}
