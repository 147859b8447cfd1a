using UnityEngine;

/// <summary>
/// The player's Facebook sign-in. No Facebook service is reachable here, so the SDK starts at once
/// and a login stays unanswered: the player remains logged out, with no user id (0).
/// </summary>
public static class FacebookHelper
{
	private static bool initialized;
	private static long userId;

	public static void FBInit()
	{
		initialized = true;
	}

	public static bool IsInit()
	{
		return initialized;
	}

	public static bool IsLoggedIn()
	{
		return userId != 0;
	}

	public static long GetUserId()
	{
		return userId;
	}

	public static void FBLogin()
	{
		Debug.Log("[Facebook] Login is not available");
	}

	public static void FBLogout()
	{
		userId = 0;
	}

	public static void FriendInvite()
	{
		Debug.Log("[Facebook] Invitations are not available");
	}

	/// <summary>
	/// Tells the screens that show the Facebook state to show it again.
	/// </summary>
	public static void UpdateGUI()
	{
		Debug.Log("[Facebook] " + (IsLoggedIn() ? "Logged in as " + userId : "Logged out"));
	}
}
