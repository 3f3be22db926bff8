/*
 * Checks internet access by trying the reachability flag first, then making a real web request in
 * a coroutine on the GlobalState singleton, which must exist; the callback then receives the error
 * text.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Util
{
	public static class NetworkUtil
	{
		private const string TEST_URL = "https://connectivity.example/crossdomain.xml?c={0}";
		private const string DEFAULT_ERROR = "NetworkReachability.NotReachable";
		
		private const float TIME_OUT = 2;
		
		
		public static void TestConnection(Action<string> callback)
		{
			SingletonBehaviour<GlobalState>.Instance.RunCoroutine( TestConnectivity(callback) );
		}
		
		
		private static IEnumerator TestConnectivity(Action<string> callback)
		{
			var error = string.Empty;
			
			if ( Application.internetReachability == NetworkReachability.NotReachable )
			{
				error = DEFAULT_ERROR;
			}
			else
			{
				// A fresh GUID makes each URL distinct, so no cached response can answer the
				// request.
				var testWWW = new WWW( string.Format(TEST_URL, Guid.NewGuid()) );
				var timeSpent = 0.0f;
				
				while ( testWWW.isDone == false && timeSpent <= TIME_OUT )
				{
					timeSpent += Time.deltaTime;
					yield return null;
				}
				
				// A request still unfinished after about two seconds reports the same text as
				// having no reachability.
				error = (!testWWW.isDone) ? DEFAULT_ERROR : testWWW.error;
				
				testWWW.Dispose();
			}
			
			callback( error );
		}
	}
}
