using UnityEngine;

/// <summary>
/// Install and event attribution. No attribution service is called: each tracked event is logged
/// with the user it belongs to.
/// </summary>
public static class AppsFlyerAdapter
{
	private static string customerUserId = string.Empty;

	public static void Initialize(string userId)
	{
		customerUserId = userId;
	}

	public static void TraceLogin()
	{
		Trace("login");
	}

	public static void TraceLevelUp(int oldLevel, int newLevel)
	{
		Trace(string.Format("level_up {0} -> {1}", oldLevel, newLevel));
	}

	public static void TraceTutorial(int tutorialRef)
	{
		Trace("tutorial " + tutorialRef);
	}

	public static void TraceAchievement(int achievementRef)
	{
		Trace("achievement " + achievementRef);
	}

	public static void TracePayment(MarketPaymentInfo paymentInfo)
	{
		Trace("payment " + paymentInfo.TransanctionID);
	}

	private static void Trace(string eventName)
	{
		Debug.Log(string.Format("[AppsFlyer] {0} user={1}", eventName, customerUserId));
	}
}
