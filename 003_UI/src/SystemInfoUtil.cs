/*
 * Extracts the text after "API-" in the OS description, and reports the failure and returns "0.0"
 * when no such token exists.
 */
using UnityEngine;
using System.Linq;
using System;

public static class SystemInfoUtil {
	public static string OSVersion() {
		string result = SystemInfo.operatingSystem;		
		string version = String.Empty;
		
		try {
			string[] stubs = result.Split(' ');
			// Find returns null when no token matches, and the Split below then throws the
			// exception caught further down.
			var match = Array.Find(stubs, x => x.Contains("API-"));
			var split = match.Split('-');
			version = split[1];
			return version;
		} catch(System.NullReferenceException ex) {
			LogHelper.SendReport("OS Detection failure", string.Format("Error in SystemInfoUtil, operatingSystem reads as: {0}", result), ex.StackTrace);
			return "0.0";
		}
	}
}
