// Stand-in for Unity's Google Play OBB Downloader (plug-in absent here): expansion files looked up under persistentDataPath, downloads recorded.
using System.IO;
using UnityEngine;

public static class GooglePlayDownloader
{
    public static int fetchRequests;

    public static bool RunningOnAndroid()
    {
        return Application.platform == RuntimePlatform.Android;
    }

    public static string GetExpansionFilePath()
    {
        return Path.Combine(Application.persistentDataPath, "obb");
    }

    public static string GetMainOBBPath(string expansionFilePath)
    {
        return FindObb(expansionFilePath, "main.");
    }

    public static string GetPatchOBBPath(string expansionFilePath)
    {
        return FindObb(expansionFilePath, "patch.");
    }

    /// <summary>
    /// Only counts the call; the plug-in starts the expansion-file download on the device.
    /// </summary>
    public static void FetchOBB()
    {
        fetchRequests++;
    }

    static string FindObb(string folder, string prefix)
    {
        if (folder == null || !Directory.Exists(folder))
        {
            return null;
        }
        string[] files = Directory.GetFiles(folder, prefix + "*.obb");
        return files.Length > 0 ? files[0] : null;
    }
}
