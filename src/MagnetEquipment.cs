using UnityEngine;

/// <summary>
/// Gained equipment: its icon, framed by its grade, flies to the HUD's cloth bag. A rare one shows
/// its reward sprite.
/// </summary>
public class MagnetEquipment : MagnetBase
{
	public int value;
	public bool rewardEffect;

	public void SetEquipmentTexture(Texture texture, QuavaRix.Blueprint.EquipmentGrade grade)
	{
		SetIcon(texture);
		Transform frame = transform.Find("Grade");
		if (frame != null)
		{
			frame.GetComponent<UISprite>().spriteName = "Grade" + grade;
		}
	}

	protected override Transform GetTarget(MainHUDWidget hud)
	{
		return hud.GetSubMenu().GetClothBagTarget();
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
