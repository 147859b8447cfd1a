using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows how full the silo or the barn is while stuff flies into it: "Child/Label" reads the
/// count the HUD shows over the capacity. It hides itself once the last icon has landed.
/// </summary>
public class StorageInfoWidget : WidgetBase
{
	bool isSilo;
	readonly List<long> fxIDs = new List<long>();

	public void AddFX(bool isSilo, long fxID)
	{
		this.isSilo = isSilo;
		fxIDs.Add(fxID);
		UpdateLabel();
	}

	protected override void Update()
	{
		base.Update();
		UpdateLabel();
		fxIDs.RemoveAll(id => !ManagerBase<AssetChangesetManager>.Instance.IsFXFlying(id));
		if (fxIDs.Count == 0 && widgetAction == WidgetAction.None)
			Hide();
	}

	void UpdateLabel()
	{
		MyAvatarData avatar = ManagerBase<DataManager>.Instance.GetMyAvatar();
		StorageStuffData storage = isSilo ? avatar.SeedStorage : avatar.StuffStorage;
		transform.Find("Child/Label").GetComponent<UILabel>().text = string.Format("{0}/{1}", storage.FxTotalCount.ToNumberString(), storage.Capacity.ToNumberString());
	}
}
