/*
 * Reports diagnostics to Crashlytics: custom exceptions tagged with the active scene name and the
 * current blockades, plus level tags, key-value pairs and breadcrumb log lines. ConsoleLog sends
 * messages to the Unity console by severity, and calls to it are dropped from builds without the
 * DEBUG symbol.
 */
using Fabric.Crashlytics;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;

public static class LogHelper
{
	const string sceneName = "Scene Name";
	const string blockades = "Blockades";
	const string Level = "Level";

	public static void SendReport(string logName, string logString, string stackTrace = null)
	{
		var activeScene = SceneManager.GetActiveScene();
		Crashlytics.SetKeyValue(sceneName, activeScene.name);
		Crashlytics.SetKeyValue(blockades, GetBlockadeOutput());

		// A null or empty trace is replaced by one captured from the current call stack.
		stackTrace = !string.IsNullOrEmpty(stackTrace) ? stackTrace : Util.DiagnosticsUtil.StackTrace(2, true);

		Crashlytics.RecordCustomException(logName, logString, stackTrace);
	}

	public static void LogCurrentLevel(int level, string guid = "")
	{
		// Level and guid are joined with a hyphen, so level 12 with guid "ab" is stored as
		// "12-ab".
		Crashlytics.SetKeyValue(Level, string.Format("{0}-{1}", level, guid));
	}

	public static void LogInfo(string info)
	{
		Crashlytics.Log(info);
	}

	public static void LogKeyValue(string key, string value)
	{
		Crashlytics.SetKeyValue(key, value);
	}

	public static void LogKeyValue(string key, int value)
	{
		LogKeyValue(key, value.ToString());
	}

	[Conditional("DEBUG")]
	public static void ConsoleLog(object text, LogType logType = LogType.Log)
	{
		switch (logType)
		{
			case LogType.Error:
			// Exceptions are logged as errors.
			case LogType.Exception:
				Debug.LogError(text);
				break;
			case LogType.Warning:
				Debug.LogWarning(text);
				break;
			default:
				Debug.Log(text);
				break;
		}
	}

	private static string GetBlockadeOutput()
	{
		string output = string.Empty;

		var blockadeService = GlobalState.Blockade;
		// Reads the non-public instance field named "blockades" by reflection, so renaming that
		// field on the service breaks this lookup.
		FieldInfo blockadesField = blockadeService.GetType().GetField("blockades", BindingFlags.NonPublic | BindingFlags.Instance);
		List<Registry.Blockade> containedBlockades = (List<Registry.Blockade>) blockadesField.GetValue(blockadeService);
		if (containedBlockades != null)
		{
			output = "BlockadeList:";
			foreach (Registry.Blockade b in containedBlockades)
			{
				// Each entry uses its ToString and ends with ", ", giving "BlockadeList:A, B, ". A
				// null list leaves the output empty.
				output = string.Format("{0}{1}, ", output, b);
			}
		}
		return output;
	}
}
