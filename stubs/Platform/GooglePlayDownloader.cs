// Stand-in for the Google Play expansion-file (OBB) downloader: this host has no shared storage with expansion
// files, so there is no expansion folder and no main OBB file (both answer null); a jar path is still formed from
// what it is given.
using System.IO;

public static class GooglePlayDownloader
{
    public static string GetExpansionFilePath()
    {
        return null;
    }

    /// <summary>The main expansion file ("main.*.obb") in the given folder, or null when there is none.</summary>
    public static string GetMainOBBPath(string expansionFilePath)
    {
        if (string.IsNullOrEmpty(expansionFilePath) || !Directory.Exists(expansionFilePath))
        {
            return null;
        }
        string[] files = Directory.GetFiles(expansionFilePath, "main.*.obb");
        return files.Length > 0 ? files[0] : null;
    }

    public static string GetJarPath(string obbPath)
    {
        return "jar:file://" + obbPath + "!/assets/";
    }
}
