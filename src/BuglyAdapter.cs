using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Crash reports. No crash service is called: from the first Awake on, an exception that nothing
/// caught is written with the app's version to "crash.log" in the persistent data folder, where a
/// report would have been sent from.
/// </summary>
public class BuglyAdapter : MonoBehaviour
{
	private static bool initialized;

	private void Awake()
	{
		if (initialized)
		{
			return;
		}
		initialized = true;

		string appID = Application.platform == RuntimePlatform.IPhonePlayer ? GameConfig.Build.BuglyAppIDForiOS : GameConfig.Build.BuglyAppIDForAndroid;
		Debug.Log(string.Format("[Bugly] app={0} version={1}", appID, GameConfig.GetVersionForBugly()));
		AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
	}

	private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs args)
	{
		string report = string.Format("{0:u} {1}\n{2}\n", DateTime.UtcNow, GameConfig.GetVersionForBugly(), args.ExceptionObject);
		Debug.LogError("[Bugly] " + report);
		File.AppendAllText(Path.Combine(Application.persistentDataPath, "crash.log"), report);
	}
}
