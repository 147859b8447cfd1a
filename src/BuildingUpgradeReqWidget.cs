using System.Collections.Generic;
using UnityEngine;
using QuavaRix;

/// <summary>
/// Asks before a building is upgraded: the materials and coins it takes, what the storages hold,
/// and the names before and after. OK sends the upgrade of the building's kind; goods that are
/// lacking are first bought with crystals.
/// </summary>
public class BuildingUpgradeReqWidget : PopupBaseType1
{
	private IdentifierType targetBuildingType;
	private long buildingId;
	private int nextBuildingRefId;
	private List<MaterialItem> materials;
	private int upgradeCoin;
	private string currentName;
	private string nextName;

	protected override void Start()
	{
		base.Start();
		SetupViewTransform(transform.Find("Child"));
	}

	public void SetTargetInfo(IdentifierType targetBuildingType, long buildingId, int nextBuildingRefId, List<MaterialItem> materials, int upgradeCoin, string currentName, string nextName)
	{
		this.targetBuildingType = targetBuildingType;
		this.buildingId = buildingId;
		this.nextBuildingRefId = nextBuildingRefId;
		this.materials = materials;
		this.upgradeCoin = upgradeCoin;
		this.currentName = currentName;
		this.nextName = nextName;
		SetDirtyView();
	}

	protected override void OnUpdateView()
	{
		viewTransform.Find("Current").GetComponent<UILabel>().text = currentName;
		viewTransform.Find("Next").GetComponent<UILabel>().text = nextName;
		viewTransform.Find("Coin/Label").GetComponent<UILabel>().text = upgradeCoin.ToNumberString();
		viewTransform.Find("Coin").gameObject.SetActive(upgradeCoin > 0);

		Transform items = viewTransform.Find("Items");
		for (int i = 0; i < items.childCount; i++)
		{
			Transform item = items.GetChild(i);
			item.gameObject.SetActive(i < materials.Count);
			if (i < materials.Count)
			{
				item.Find("Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetStuffIconTextureById(materials[i].ItemRef);
				item.Find("Count").GetComponent<UILabel>().text = GetOwned(materials[i].ItemRef) + "/" + materials[i].Count;
			}
		}
	}

	private static int GetOwned(int itemRef)
	{
		MyAvatarData avatar = ManagerBase<DataManager>.Instance.GetMyAvatar();
		return avatar.StuffStorage.FindItemByRefID(itemRef) + avatar.SeedStorage.FindItemByRefID(itemRef);
	}

	public void OnClickOK()
	{
		if (!IsExpanded())
		{
			return;
		}
		MaterialItem lacking = materials.Find(a => GetOwned(a.ItemRef) < a.Count);
		if (lacking != null || upgradeCoin > ManagerBase<DataManager>.Instance.GetMyAvatar().Money.Coin)
		{
			// The payment popup takes the whole need and counts what is owned itself.
			ManagerBase<WidgetManager>.Instance.CrystalPaymentForGoods("CrystalPayment_LackGoods", materials, upgradeCoin, 0, GOAction.New(gameObject).OnLive(SendUpgrade));
			return;
		}
		SendUpgrade();
	}

	/// <summary>
	/// The upgrade screen closes once the server has answered.
	/// </summary>
	private void SendUpgrade()
	{
		Hide();
		Core.Action done = () => ManagerBase<UIManager>.Instance.ChangeToBasicState();
		switch (targetBuildingType)
		{
			case IdentifierType.Shop:
				NetworkHelper.SendShopUpgrade((int)buildingId, done);
				break;
			case IdentifierType.House:
				NetworkHelper.SendHouseUpgrade(nextBuildingRefId, done);
				break;
			case IdentifierType.Aquarium:
				NetworkHelper.SendAquariumUpgrade(nextBuildingRefId, done);
				break;
			case IdentifierType.BeautyShop:
				NetworkHelper.SendBeautyShopUpgrade(done);
				break;
		}
	}

	public void OnClickClose()
	{
		if (IsExpanded())
		{
			Hide();
			transform.Find("BackGround").gameObject.SetActive(false);
		}
	}

	void OnNavigateBack()
	{
		OnClickClose();
	}
}
