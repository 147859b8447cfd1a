using UnityEngine;
using QuavaRix.Blueprint;

/// <summary>
/// Tries a displayed piece of clothing on the player character: the piece is put on over the
/// player's own look while the widget shows, and "Back" takes it off again.
/// </summary>
public class TryOnWidget : PopupBaseSlideV
{
	public int equipmentRef;

	private readonly AvatarAppearenceData tryOnAppearence = new AvatarAppearenceData();

	protected override void Start()
	{
		base.Start();
		SetupViewTransform(transform.Find("Child"));
	}

	protected override void OnUpdateView()
	{
		Equipment equipment = BlueprintStorage.Instance.Tables.Equipment[equipmentRef];
		viewTransform.Find("Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetEquipmentIconTextureById(equipmentRef);
		viewTransform.Find("Name").GetComponent<UILabel>().text = equipment != null ? equipment.L10N().ExtName : string.Empty;

		tryOnAppearence.CopyFrom(ManagerBase<DataManager>.Instance.GetMyAvatar().Appearence);
		if (equipment != null && tryOnAppearence.CanEquippable(equipment))
		{
			tryOnAppearence.SetEquipment(equipment);
		}
		CharacterHelper.ApplyOutfit(tryOnAppearence, ManagerBase<AvatarManager>.Instance.GetPlayerCharacter());
	}

	/// <summary>
	/// The player wears its own look again.
	/// </summary>
	public void OnClickBack()
	{
		CharacterHelper.ApplyOutfit(ManagerBase<DataManager>.Instance.GetMyAvatar().Appearence, ManagerBase<AvatarManager>.Instance.GetPlayerCharacter());
		Hide();
	}

	void OnNavigateBack()
	{
		OnClickBack();
	}
}
