using UnityEngine;

/// <summary>
/// A gained field decoration (or specialty): its icon flies to the field deco button in the
/// player's town outdoors, else to the storage button. A rare one shows its reward sprite.
/// </summary>
public class MagnetFieldDeco : MagnetBase
{
	public int value;
	public bool rewardEffect;

	public void SetFieldDecoTexture(Texture texture)
	{
		SetIcon(texture);
	}

	protected override Transform GetTarget(MainHUDWidget hud)
	{
		DataManager data = ManagerBase<DataManager>.Instance;
		return data.IsInMyTown() && data.IsOutdoor() ? hud.GetFieldDecoTarget() : hud.GetSubMenu().GetStorageTarget();
	}

	protected override void ShowLabel()
	{
		SetLabel("+" + value);
		Transform reward = transform.Find("SpriteReward");
		if (reward != null)
		{
			reward.gameObject.SetActive(rewardEffect);
		}
	}
}
