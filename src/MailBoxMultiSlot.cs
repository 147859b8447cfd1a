/*
 * One reward cell in a multi-reward mail. Each UpdateView method sets the icon, the amount label,
 * the grade sprite and the storage-lock marker for one currency or item kind. It also records that
 * kind, plus either the plain amount (coin, crystal, heart) or the RewardItem. EffectChidlSlot and
 * OnPressSlot switch only on that recorded kind, so an UpdateView call must come first; until then
 * slotType is COIN, the enum's first value, with an amount of zero.
 */
using UnityEngine;
using System;
using QuavaRix;
using QuavaRix.Blueprint;

public class MailBoxMultiSlot : MonoBehaviour {
	public UITexture iconTexture;
	public UILabel count;
	public UISprite grade;
	public GameObject storageLock;

	enum multiSlotType {
		COIN,
		CRYSTAL,
		HEART,
		STUFF,
		FURNITURE,
		EQUIPMENT,
		ARTIFACT,
		SPECIALTY,
		TICKET
	}
	/// <summary>
	/// Set by whichever UpdateView method ran last; both switches below read it.
	/// </summary>
	multiSlotType slotType;
	/// <summary>
	/// Used only by the coin, crystal and heart cases; item kinds keep their data in reward
	/// instead, and neither field is cleared when the other is set.
	/// </summary>
	int rewardValue;
	RewardItem reward;

	public void UpdateViewCoin(int coin) {
		iconTexture.mainTexture = ResourceHelper.GetItemIconTextureByName( "Coin" );
		count.text = coin.ToNumberString();
		grade.gameObject.SetActive(false);
		storageLock.gameObject.SetActive(false);

		slotType = multiSlotType.COIN;
		rewardValue = coin;
	}
	public void UpdateViewCrystal(int crystal) {
		iconTexture.mainTexture = ResourceHelper.GetItemIconTextureByName( "Crystal" );
		count.text = crystal.ToNumberString();
		grade.gameObject.SetActive(false);
		storageLock.gameObject.SetActive(false);

		slotType = multiSlotType.CRYSTAL;
		rewardValue = crystal;
	}
	public void UpdateViewHeart(int heart) {
		iconTexture.mainTexture = ResourceHelper.GetItemIconTextureByName( "Heart" );
		count.text = heart.ToNumberString();
		grade.gameObject.SetActive(false);
		storageLock.gameObject.SetActive(false);

		slotType = multiSlotType.HEART;
		rewardValue = heart;
	}
	/// <summary>
	/// isEnough comes from the caller's storage-capacity check; false shows storageLock to mark
	/// stuff that would not fit.
	/// </summary>
	public void UpdateViewStuff(RewardItem reward, bool isEnough) {
		iconTexture.mainTexture = ResourceHelper.GetStuffIconTextureById(reward.ItemRef);
		count.text = reward.Count.ToNumberString();
		grade.gameObject.SetActive(false);
		storageLock.gameObject.SetActive(!isEnough);

		slotType = multiSlotType.STUFF;
		this.reward = reward;
	}
	public void UpdateViewEquipment(RewardItem reward) {
		iconTexture.mainTexture = ResourceHelper.GetEquipmentIconTextureById(reward.ItemRef);
		count.text = reward.Count.ToNumberString();
		// Equipment is the only kind that shows a grade. The grade is read from the blueprint
		// equipment table for reward.ItemRef and handed to GUIUtil.SetEquipmentGrade, where every
		// other kind hides the sprite.
		GUIUtil.SetEquipmentGrade(grade, BlueprintStorage.Instance.Tables.Equipment[reward.ItemRef].Grade);
		storageLock.gameObject.SetActive(false);

		slotType = multiSlotType.EQUIPMENT;
		this.reward = reward;
	}
	public void UpdateViewFurniture(RewardItem reward) {
		iconTexture.mainTexture = ResourceHelper.GetFurnitureIconTextureById(reward.ItemRef);
		count.text = reward.Count.ToNumberString();
		grade.gameObject.SetActive(false);
		storageLock.gameObject.SetActive(false);

		slotType = multiSlotType.FURNITURE;
		this.reward = reward;
	}
	public void UpdateViewArtifact(RewardItem reward) {
		iconTexture.mainTexture = ResourceHelper.GetFieldDecoIconTextureById(reward.ItemRef);
		count.text = reward.Count.ToNumberString();
		grade.gameObject.SetActive(false);
		storageLock.gameObject.SetActive(false);

		slotType = multiSlotType.ARTIFACT;
		this.reward = reward;
	}
	public void UpdateViewSpecialty(RewardItem reward) {
		iconTexture.mainTexture = ResourceHelper.GetSpecialtyTextureById(reward.ItemRef);
		count.text = reward.Count.ToNumberString();
		grade.gameObject.SetActive(false);
		storageLock.gameObject.SetActive(false);

		slotType = multiSlotType.SPECIALTY;
		this.reward = reward;
	}
	public void UpdateViewTicket(RewardItem reward) {
		iconTexture.mainTexture = ResourceHelper.GetTicketIconTextureById(reward.ItemRef);
		count.text = reward.Count.ToNumberString();
		grade.gameObject.SetActive(false);
		storageLock.gameObject.SetActive(false);

		slotType = multiSlotType.TICKET;
		this.reward = reward;
	}

	/// <summary>
	/// Plays the collect effect from this slot's transform. Currency kinds pass the stored int, and
	/// item kinds pass the RewardItem with 0L as the third argument.
	/// </summary>
	public void EffectChidlSlot() {
		switch(slotType) {
		case multiSlotType.COIN:
			ManagerBase<AssetChangesetManager>.Instance.PlayRewardEffectCoin(transform, rewardValue);
			break;
		case multiSlotType.CRYSTAL:
			ManagerBase<AssetChangesetManager>.Instance.PlayRewardEffectCrystal(transform, rewardValue);
			break;
		case multiSlotType.HEART:
			ManagerBase<AssetChangesetManager>.Instance.PlayRewardEffectHeart(transform, rewardValue);
			break;
		case multiSlotType.STUFF:
			ManagerBase<AssetChangesetManager>.Instance.PlayRewardEffectStuff(transform, reward, 0L);
			break;
		case multiSlotType.EQUIPMENT:
			ManagerBase<AssetChangesetManager>.Instance.PlayRewardEffectEquip(transform, reward, 0L);
			break;
		case multiSlotType.FURNITURE:	
			ManagerBase<AssetChangesetManager>.Instance.PlayRewardEffectFurniture(transform, reward, 0L);
			break;
		case multiSlotType.ARTIFACT:
			ManagerBase<AssetChangesetManager>.Instance.PlayRewardEffectArtifact(transform, reward, 0L);
			break;
		case multiSlotType.SPECIALTY:
			ManagerBase<AssetChangesetManager>.Instance.PlayRewardEffectSpecialty(transform, reward, 0L);
			break;
		case multiSlotType.TICKET:
			ManagerBase<AssetChangesetManager>.Instance.PlayRewardEffectTicket(transform, reward, 0L);
			break;
		}
	}

	/// <summary>
	/// Any open storage tooltip is hidden first, so a new press replaces it rather than stacking.
	/// Coin, crystal and heart have no case, so pressing them shows nothing. Stuff, furniture and
	/// ticket share the storage tooltip with different StorageType values. Artifact and specialty
	/// share the prop-action tooltip with FieldDeco and SpecialtyMaker, and equipment uses its own
	/// tooltip.
	/// </summary>
	public void OnPressSlot() {
		if(ManagerBase<WidgetManager>.Instance.IsWidgetActive("Tooltip Storage Item")) {
			ManagerBase<WidgetManager>.Instance.HideWidget("Tooltip Storage Item");
		}

		switch(slotType) {
		case multiSlotType.STUFF:
			(ManagerBase<WidgetManager>.Instance.ShowWidget("Tooltip Storage Item") as TooltipStorageItem).UpdateView(reward.ItemRef, transform, StorageType.Stuff, true);
			break;
		case multiSlotType.FURNITURE:
			(ManagerBase<WidgetManager>.Instance.ShowWidget("Tooltip Storage Item") as TooltipStorageItem).UpdateView(reward.ItemRef, transform, StorageType.Furniture, true);
			break;
		case multiSlotType.EQUIPMENT:
			(ManagerBase<WidgetManager>.Instance.ShowWidget("Tooltip Equipment") as TooltipEquipment).UpdateView(reward.ItemRef, transform, TooltipEquipment.ActionMode.None, false);
			break;
		case multiSlotType.ARTIFACT:		
			(ManagerBase<WidgetManager>.Instance.ShowWidget("Tooltip Prop Action") as TooltipPropAction).UpdateView(reward.ItemRef, transform, IdentifierType.FieldDeco, true, 0.0f);
			break;
		case multiSlotType.SPECIALTY:		
			(ManagerBase<WidgetManager>.Instance.ShowWidget("Tooltip Prop Action") as TooltipPropAction).UpdateView(reward.ItemRef, transform, IdentifierType.SpecialtyMaker, true, 0.0f);
			break;
		case multiSlotType.TICKET:
			(ManagerBase<WidgetManager>.Instance.ShowWidget("Tooltip Storage Item") as TooltipStorageItem).UpdateView(reward.ItemRef, transform, StorageType.Ticket, true);
			break;
		}
	}
	/// <summary>
	/// Only the prop-action and equipment tooltips close on release; a storage tooltip stays open
	/// until the next press hides it.
	/// </summary>
	public void OnReleaseSlot() {
		ManagerBase<WidgetManager>.Instance.HideWidget("Tooltip Prop Action");
		ManagerBase<WidgetManager>.Instance.HideWidget("Tooltip Equipment");
	}
}
