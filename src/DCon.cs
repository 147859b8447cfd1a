using UnityEngine;

/// <summary>
/// The debug log: faults in data and resources that the game goes on past.
/// </summary>
public static class DCon
{
	public static void LogWarning(string format, params object[] args)
	{
		Debug.LogWarning(ConsoleManager.Instance.Write("D", format, args));
	}

	public static void LogError(string format, params object[] args)
	{
		Debug.LogError(ConsoleManager.Instance.Write("D", format, args));
	}
}
