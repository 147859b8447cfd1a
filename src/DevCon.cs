using UnityEngine;

/// <summary>
/// The developer's log, for reports asked for by hand such as the network stats table.
/// </summary>
public static class DevCon
{
	public static void Log(string format, params object[] args)
	{
		Debug.Log(ConsoleManager.Instance.Write("Dev", format, args));
	}
}
