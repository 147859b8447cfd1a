/*
 * Fills an optional icon, name label and count label for one item. The typed SetItem looks the ref
 * up in the matching blueprint table and icon set, while coin, crystal and heart use their type
 * name for both the icon and the UI string. The two reward overloads first try money through
 * SetMoney, in coin, crystal, heart order. Otherwise they show the first set item in parameter
 * order, and if nothing is set they leave the labels as they were.
 */
using System.Collections.Generic;
using UnityEngine;
using QuavaRix;

/// <summary>
/// Shows one item of a reward or a price: its icon, its name and how many. Given several, it shows
/// the first that is set, in the order of the parameters.
/// </summary>
public class TItemView : MonoBehaviour
{
	public UITexture uiTexture;
	public UILabel uiLabel;
	public UILabel uiCount;

	public void SetItem(TItemType itemType, int itemRef, int count)
	{
		// A type not listed below keeps these defaults, which clears the icon and the name.
		Texture icon = null;
		string name = string.Empty;
		switch (itemType)
		{
		case TItemType.Stuff:
			QuavaRix.Blueprint.Stuff stuff = BlueprintStorage.Instance.Tables.Stuff[itemRef];
			icon = ResourceHelper.GetStuffIconTextureById(itemRef);
			// A missing blueprint row still sets the icon but leaves the name empty.
			name = stuff != null ? stuff.L10N().ExtName : name;
			break;
		case TItemType.Equipment:
			QuavaRix.Blueprint.Equipment equipment = BlueprintStorage.Instance.Tables.Equipment[itemRef];
			icon = ResourceHelper.GetEquipmentIconTextureById(itemRef);
			name = equipment != null ? equipment.L10N().ExtName : name;
			break;
		case TItemType.Furniture:
			QuavaRix.Blueprint.Furniture furniture = BlueprintStorage.Instance.Tables.Furniture[itemRef];
			icon = ResourceHelper.GetFurnitureIconTextureById(itemRef);
			name = furniture != null ? furniture.L10N().ExtName : name;
			break;
		case TItemType.Artifact:
			QuavaRix.Blueprint.Artifact artifact = BlueprintStorage.Instance.Tables.Artifact[itemRef];
			icon = ResourceHelper.GetFieldDecoIconTextureById(itemRef);
			name = artifact != null ? artifact.L10N().ExtName : name;
			break;
		case TItemType.Ticket:
			QuavaRix.Blueprint.Ticket ticket = BlueprintStorage.Instance.Tables.Ticket[itemRef];
			icon = ResourceHelper.GetTicketIconTextureById(itemRef);
			name = ticket != null ? ticket.L10N().ExtName : name;
			break;
		case TItemType.Coin:
		case TItemType.Crystal:
		case TItemType.Heart:
			icon = ResourceHelper.GetItemIconTextureByName(itemType.ToString());
			name = StringUtil.GetUIString(itemType.ToString());
			break;
		}
		// Each of the three targets is optional and is skipped when unassigned.
		if (this.uiTexture != null)
		{
			this.uiTexture.mainTexture = icon;
		}
		if (this.uiLabel != null)
		{
			this.uiLabel.text = name;
		}
		if (this.uiCount != null)
		{
			// The count is shown as "x" followed by the formatted number.
			this.uiCount.text = "x" + count.ToNumberString();
		}
	}

	public void SetItem(int coin, int crystal, int heart, RewardItem stuff, RewardItem equipment, RewardItem furniture, RewardItem artifact, RewardItem ticket)
	{
		if (this.SetMoney(coin, crystal, heart))
		{
			return;
		}
		RewardItem[] items = { stuff, equipment, furniture, artifact, ticket };
		TItemType[] types = { TItemType.Stuff, TItemType.Equipment, TItemType.Furniture, TItemType.Artifact, TItemType.Ticket };
		for (int i = 0; i < items.Length; i++)
		{
			// An entry with ItemRef 0 counts as not set.
			if (items[i] != null && items[i].ItemRef != 0)
			{
				this.SetItem(types[i], items[i].ItemRef, items[i].Count);
				return;
			}
		}
	}

	public void SetItem(int coin, int crystal, int heart, List<RewardItem> stuff, List<RewardItem> equipment, List<RewardItem> furniture, List<RewardItem> artifact, List<RewardItem> ticket, List<RewardItem> specialty)
	{
		if (this.SetMoney(coin, crystal, heart))
		{
			return;
		}
		List<RewardItem>[] lists = { stuff, equipment, furniture, artifact, ticket, specialty };
		// Specialty rewards are shown as stuff and come last; only the first reward of the first
		// non-empty list is shown.
		TItemType[] types = { TItemType.Stuff, TItemType.Equipment, TItemType.Furniture, TItemType.Artifact, TItemType.Ticket, TItemType.Stuff };
		for (int i = 0; i < lists.Length; i++)
		{
			if (lists[i] != null && lists[i].Count > 0)
			{
				this.SetItem(types[i], lists[i][0].ItemRef, lists[i][0].Count);
				return;
			}
		}
	}

	private bool SetMoney(int coin, int crystal, int heart)
	{
		// Only the first positive amount is shown: coin 0, crystal 5 and heart 3 show Crystal x5.
		if (coin > 0)
		{
			this.SetItem(TItemType.Coin, 0, coin);
		}
		else if (crystal > 0)
		{
			this.SetItem(TItemType.Crystal, 0, crystal);
		}
		else if (heart > 0)
		{
			this.SetItem(TItemType.Heart, 0, heart);
		}
		// True exactly when one of the three amounts was shown, so the caller stops there.
		return coin > 0 || crystal > 0 || heart > 0;
	}
}
