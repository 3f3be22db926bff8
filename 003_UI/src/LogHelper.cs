/*
 * Sends diagnostics to Crashlytics: custom exception reports tagged with the active scene name and
 * a blockade listing, plus current-level, log-line and key-value entries. The blockade listing is
 * read by reflection from the private instance field "blockades" on the blockade service.
 */
using System.Collections.Generic;
using System.Reflection;
using Service;
using UnityEngine;
using UnityEngine.SceneManagement;
using Util = Util.DiagnosticsUtil;

public static class LogHelper
{
    private const string SCENE_NAME = "Scene Name";
    private const string BLOCKADES = "Blockades";
    private const string LEVEL = "Level";

    public static void SendReport(string logName, string logString, string stackTrace = null)
    {
        var scene = SceneManager.GetActiveScene();
        Fabric.Crashlytics.Crashlytics.SetKeyValue(SCENE_NAME, scene.name);
        Fabric.Crashlytics.Crashlytics.SetKeyValue(BLOCKADES, GetBlockadeOutput());
        // A null or empty trace is replaced by one built from the current call stack through
        // Util.StackTrace with 2 and true.
        stackTrace = !string.IsNullOrEmpty(stackTrace) ? stackTrace : Util.StackTrace(2, true);
        Fabric.Crashlytics.Crashlytics.RecordCustomException(logName, logString, stackTrace);
    }

    public static void LogCurrentLevel(int level, string guid = "")
    {
        // The level and guid are joined by a hyphen, e.g. 7 and "abc" give "7-abc", and the
        // default empty guid gives "7-".
        Fabric.Crashlytics.Crashlytics.SetKeyValue(LEVEL, $"{level}-{guid}");
    }

    public static void LogInfo(string info)
    {
        Fabric.Crashlytics.Crashlytics.Log(info);
    }

    public static void LogKeyValue(string key, string value)
    {
        Fabric.Crashlytics.Crashlytics.SetKeyValue(key, value);
    }

    public static void LogKeyValue(string key, int value)
    {
        LogKeyValue(key, value.ToString());
    }

    private static string GetBlockadeOutput()
    {
        var blockadeService = GlobalState.Blockade;

        var serviceType = blockadeService.GetType();
        var fieldInfo = serviceType.GetField("blockades", BindingFlags.Instance | BindingFlags.NonPublic);

        var blockades = (List<Registry.Blockade>)fieldInfo.GetValue(blockadeService);

        var output = string.Empty;

        // A null list leaves the output empty; otherwise each entry gets a trailing comma and
        // space, e.g. "BlockadeList:a, b, ".
        if (blockades != null)
        {
            output = "BlockadeList:";
            foreach (var blockade in blockades)
            {
                output = $"{output}{blockade}, ";
            }
        }

        return output;
    }
}
