using UnityEngine;

/// <summary>
/// The network log: messages the connections could not deliver or understand.
/// </summary>
public static class NCon
{
	public static void LogError(string format, params object[] args)
	{
		Debug.LogError(ConsoleManager.Instance.Write("N", format, args));
	}
}
