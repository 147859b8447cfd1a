using System.Collections;
using System.Collections.Generic;
using QuavaRix;

/// <summary>
/// Jobs of the interface queue: each shows a popup and ends when the player has closed it.
/// </summary>
public static class UIJobs
{
	const string LevelUpWidgetID = "Level Up Widget";

	/// <summary>
	/// The level-up popup with the level reached and what its reward brought.
	/// </summary>
	public static IEnumerator LevelUp(int level, int coin, int crystal, int heart, List<RewardItem> items, List<RewardItem> artifacts, List<RewardItem> tickets)
	{
		ManagerBase<UIManager>.Instance.ChangeToGUIView<LevelUpWidget>(LevelUpWidgetID, GUIViewOption.Default, (LevelUpWidget a) =>
		{
			a.viewType = LevelUpWidget.VIEW_TYPE.LEVEL_UP;
			a.level = level;
			a.SetRewards(coin, crystal, heart, items, artifacts, tickets);
		});
		while (!ManagerBase<WidgetManager>.Instance.IsWidgetActive(LevelUpWidgetID))
			yield return null;
		while (ManagerBase<WidgetManager>.Instance.IsWidgetActive(LevelUpWidgetID))
			yield return null;
	}
}
