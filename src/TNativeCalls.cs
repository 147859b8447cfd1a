using UnityEngine;

/// <summary>
/// Calls into the device's own features. On a desktop player there is no permission to ask for,
/// and no camera, album or share sheet: those calls are logged and nothing comes back. The
/// clipboard is the player's own.
/// </summary>
public static class TNativeCalls
{
	/// <summary>
	/// What was last copied.
	/// </summary>
	public static string Clipboard { get; private set; }

	public static bool CheckStoragePermission()
	{
		return true;
	}

	/// <summary>
	/// Storage is always permitted here, so there is nothing to ask.
	/// </summary>
	public static void RequestStoragePermission()
	{
	}

	public static void CopyToClipboard(string text)
	{
		Clipboard = text;
	}

	public static void ShareMessage(string message)
	{
		Debug.Log("[Native] Share is not available: " + message);
	}

	public static void TakePhoto(GameObject receiver, string path)
	{
		Debug.Log("[Native] No camera to take " + path);
	}

	public static void SelectPhoto(GameObject receiver, string path)
	{
		Debug.Log("[Native] No album to pick " + path);
	}
}
