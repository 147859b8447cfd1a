using UnityEngine;

/// <summary>
/// The log of the login flow: entry, sign-in, downloads and the auth steps on the servers.
/// </summary>
public static class LCon
{
	public static void Log(string format, params object[] args)
	{
		Debug.Log(ConsoleManager.Instance.Write("L", format, args));
	}

	public static void LogWarning(string format, params object[] args)
	{
		Debug.LogWarning(ConsoleManager.Instance.Write("L", format, args));
	}
}
