// Replaces the Google Play OBB downloader plug-in (GooglePlayDownloader): this machine is not Android, there is no expansion file.
using UnityEngine;

public static class GooglePlayDownloader
{
	public static bool RunningOnAndroid() { return false; }

	public static string GetExpansionFilePath() { return null; }

	public static string GetMainOBBPath(string expansionFilePath) { return null; }

	public static void FetchOBB() { Debug.Log("GooglePlayDownloader.FetchOBB: not on Android"); }
}
