/*
 * Works on a copy of my avatar's appearance. Each view update snapshots it twice, as an untouched
 * original and a working copy, reloads the colour lists and the gender's part lists, and points
 * each part's index at the current pick. Prev, Next and gender clicks move those indices, and
 * ApplyPreview writes them into the working copy and onto the player character. OK hands over to
 * the account widget, whose confirmation ends in SendOutfit, while closing or going back restores
 * the original.
 */
using System.Collections.Generic;
using UnityEngine;
using QuavaRix.Blueprint;

/// <summary>
/// Remakes the avatar's origin look: gender, face, skin colour, hair and hair colour, each picked
/// with the "Prev"/"Next" buttons of its part ("Child/Parts/Face", ...) and previewed on the
/// player character. The first remake is free, later ones cost crystals; the account widget asks
/// to confirm and then calls SendOutfit, or ResetOrgPart to undo the preview.
/// </summary>
public class AvatarChangeWidget : PopupBaseSlideV
{
	/// <summary>
	/// These names must match the child objects under "Parts/" and the keys of indices; CountOf
	/// treats any name it doesn't know as HairColor.
	/// </summary>
	private static readonly string[] Parts = { "Face", "SkinColor", "Hair", "HairColor" };

	/// <summary>
	/// The look as it was when the view last updated; ResetOrgPart returns to it.
	/// </summary>
	private readonly AvatarAppearenceData originalAppearence = new AvatarAppearenceData();
	private readonly AvatarAppearenceData appearence = new AvatarAppearenceData();

	private readonly List<Equipment> faces = new List<Equipment>();
	private readonly List<Equipment> hairs = new List<Equipment>();
	private readonly List<int> skinColors = new List<int>();
	private readonly List<int> hairColors = new List<int>();
	/// <summary>
	/// The zero-based current pick for each part name.
	/// </summary>
	private readonly Dictionary<string, int> indices = new Dictionary<string, int>();

	protected override void Start()
	{
		base.Start();
		SetupViewTransform(transform.Find("Child"));
	}

	protected override void OnUpdateView()
	{
		MyAvatarData avatar = ManagerBase<DataManager>.Instance.GetMyAvatar();
		originalAppearence.CopyFrom(avatar.Appearence);
		appearence.CopyFrom(avatar.Appearence);

		skinColors.Clear();
		skinColors.AddRange(BlueprintStorage.Instance.Tables.SkinColor.Records.Keys);
		hairColors.Clear();
		hairColors.AddRange(BlueprintStorage.Instance.Tables.HairColor.Records.Keys);
		// SetGender rebuilds the face and hair lists and zeroes their indices, so it has to run
		// before the lines below set the real picks.
		SetGender(appearence.Gender);

		// IndexOf gives -1 when the current colour is not in the table; Max turns that into the
		// first entry.
		indices["SkinColor"] = Mathf.Max(0, skinColors.IndexOf(appearence.SkinColorRefID));
		indices["HairColor"] = Mathf.Max(0, hairColors.IndexOf(appearence.HairColorRefID));
		indices["Face"] = Mathf.Max(0, faces.FindIndex(a => a.ID == appearence.Outfit[Socket.Face].ID));
		indices["Hair"] = Mathf.Max(0, hairs.FindIndex(a => a.ID == appearence.Outfit[Socket.Hair].ID));
		UpdateLabels();
	}

	/// <summary>
	/// The faces and hairs of the avatar maker for the gender, in their sort order.
	/// </summary>
	private void SetGender(Gender gender)
	{
		appearence.Gender = gender;
		List<KeyValuePair<int, AvatarMakeItem>> items = new List<KeyValuePair<int, AvatarMakeItem>>(BlueprintStorage.Instance.Tables.AvatarMakeItem.Records);
		// Sorted by SortKey so the Prev/Next order follows the table's sort order, not its key
		// order.
		items.Sort((a, b) => a.Value.SortKey.CompareTo(b.Value.SortKey));

		faces.Clear();
		hairs.Clear();
		foreach (KeyValuePair<int, AvatarMakeItem> item in items)
		{
			Equipment equipment = BlueprintStorage.Instance.Tables.Equipment[item.Key];
			// Items without an equipment row are skipped, and Both items go into either gender's
			// lists.
			if (equipment == null || (item.Value.Gender != gender && item.Value.Gender != Gender.Both))
			{
				continue;
			}
			if (equipment.Socket == Socket.Face)
			{
				faces.Add(equipment);
			}
			else if (equipment.Socket == Socket.Hair)
			{
				hairs.Add(equipment);
			}
		}
		// Both lists change with the gender, so a pick of the other gender cannot stay selected.
		indices["Face"] = 0;
		indices["Hair"] = 0;
	}

	private int CountOf(string part)
	{
		switch (part)
		{
			case "Face": return faces.Count;
			case "Hair": return hairs.Count;
			case "SkinColor": return skinColors.Count;
			default: return hairColors.Count;
		}
	}

	private void UpdateLabels()
	{
		foreach (string part in Parts)
		{
			// Labels are one-based. Example: index 2 of 5 faces shows "3/5".
			viewTransform.Find("Parts/" + part + "/Label").GetComponent<UILabel>().text = (indices[part] + 1) + "/" + CountOf(part);
		}
		viewTransform.Find("Gender/Male/On").gameObject.SetActive(appearence.Gender == Gender.Male);
		viewTransform.Find("Gender/Female/On").gameObject.SetActive(appearence.Gender == Gender.Female);
	}

	/// <summary>
	/// Puts the picked parts on the player character.
	/// </summary>
	private void ApplyPreview()
	{
		if (faces.Count > 0)
		{
			appearence.SetEquipment(faces[indices["Face"]]);
		}
		if (hairs.Count > 0)
		{
			appearence.SetEquipment(hairs[indices["Hair"]]);
		}
		appearence.SetSkinColor(skinColors[indices["SkinColor"]]);
		appearence.SetHairColor(hairColors[indices["HairColor"]]);
		CharacterHelper.ApplyOutfit(appearence, ManagerBase<AvatarManager>.Instance.GetPlayerCharacter());
		UpdateLabels();
	}

	public void OnClickGender(GameObject button)
	{
		// Any button not named "Male" picks Female.
		SetGender(button.name == "Male" ? Gender.Male : Gender.Female);
		ApplyPreview();
	}

	public void OnClickNext(GameObject part)
	{
		// The part name is the button's parent name; for example, Parts/Face/Next steps "Face".
		Step(part.transform.parent.name, 1);
	}

	public void OnClickPrev(GameObject part)
	{
		Step(part.transform.parent.name, -1);
	}

	private void Step(string part, int delta)
	{
		int count = CountOf(part);
		if (count == 0)
		{
			return;
		}
		// Steps wrap around. Example: index 0 with delta -1 and count 4 gives (0 - 1 + 4) % 4 = 3,
		// the last entry.
		indices[part] = (indices[part] + delta + count) % count;
		ApplyPreview();
	}

	public void OnClickOK()
	{
		// Clicks are ignored while the popup is still sliding.
		if (!IsExpanded())
		{
			return;
		}
		AccountWidget widget = ManagerBase<WidgetManager>.Instance.ShowWidget("Account Widget") as AccountWidget;
		widget.state = AccountWidget.AccountWidgetState.ResetConfirm;
	}

	/// <summary>
	/// Sends the new look: free the first time, for crystals after that.
	/// </summary>
	public void SendOutfit()
	{
		MyAvatarData avatar = ManagerBase<DataManager>.Instance.GetMyAvatar();
		int faceRef = appearence.Outfit[Socket.Face].ID;
		int hairRef = appearence.Outfit[Socket.Hair].ID;
		// The first remake is free. Later ones need at least the configured crystal cost;
		// otherwise the preview is undone and the crystal shop opens.
		if (!avatar.OutfitOriginReplaced)
		{
			NetworkHelper.SendOutfitOriginReplace(appearence.Gender, faceRef, appearence.SkinColorRefID, hairRef, appearence.HairColorRefID);
		}
		else if (avatar.Money.Crystal >= BlueprintStorage.Instance.GetConstantInt(ConstantType.OutfitOriginReplaceCostCrystal))
		{
			NetworkHelper.SendOutfitOriginReplaceCrystal(appearence.Gender, faceRef, appearence.SkinColorRefID, hairRef, appearence.HairColorRefID);
		}
		else
		{
			// The account widget stays shown in this case, and only a successful send hides it.
			ResetOrgPart();
			ManagerBase<UIManager>.Instance.ShowDiamondShopWidget();
			return;
		}
		ManagerBase<WidgetManager>.Instance.HideWidget("Account Widget");
		ManagerBase<UIManager>.Instance.ChangeToBasicState();
	}

	/// <summary>
	/// Undoes the preview: the player character wears its own look again.
	/// </summary>
	public void ResetOrgPart()
	{
		// The working copy is restored too, so the next preview starts from the original look and
		// not from the abandoned one.
		appearence.CopyFrom(originalAppearence);
		CharacterHelper.ApplyOutfit(originalAppearence, ManagerBase<AvatarManager>.Instance.GetPlayerCharacter());
	}

	public void OnClickClose()
	{
		if (!IsExpanded())
		{
			return;
		}
		ResetOrgPart();
		ManagerBase<UIManager>.Instance.ChangeToBasicState();
	}

	void OnNavigateBack()
	{
		OnClickClose();
	}
}
