/*
 * A reusable scroll-list cell that shows one placeable prop and lets the player start placing it.
 * UpdateData hands the cell's PropInfoData to UpdateView, which resets every flag and sub-view and
 * then picks a per-type Set...Slot method by idType. Each of those looks up the blueprint row,
 * sets icon and name, and decides price, level lock, field-point and count limits through
 * SetLevelPrice or SetLevelPriceOPenType, SetFPLimit and SetCount. Press, release and Update share
 * isPressed, screenPos and timeDelta: a hold longer than 0.3 s shows a description tooltip, and an
 * upward drag past 80 units switches the UI to outdoor placement with the cached prices.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Core;
using QuavaRix.Blueprint;

public class PropSelectSlot : UIReuseScrollViewCell
{
	#region VARIABLES

	/// <summary>
	/// Tint paired with the grayscale material whenever the prop is above the avatar's level.
	/// </summary>
	private Color32 disabledIconColor = new Color32(189, 217, 240, 255);

	// 0xff0000ff
	private Color32 disableFontColor = new Color32(255, 0, 0, 255);

	// 0xffffffff
	private Color32 disableOutColor = new Color32(255, 255, 255, 255);

	// 0xffffffff
	private Color32 enableFontColor = new Color32(255, 255, 255, 255);

	// 0x000000ff
	private Color32 enableOutColor = new Color32(0, 0, 0, 255);
	
	public UITexture propTexture;
	public UILabel propName;
	public UILabel propCount;

	public GameObject levelLockView;
	public GameObject fieldPointView;
	public GameObject blockCostView;
	public GameObject collectedView;
	public GameObject priceView;
	public GameObject newView;
	
	/// <summary>
	/// Prop shown by the cell; GetRefId returns -1 while this is still null.
	/// </summary>
	private PropInfoData propInfo;
	private int avatarLevel;
	/// <summary>
	/// Cached prices handed to UIStatePlaceOutdoor when a drag starts placement; they are zeroed
	/// when an already-owned item is shown.
	/// </summary>
	private int priceCoin;
	private int priceCrystal;
	private int priceHeart;
	/// <summary>
	/// Any of these three limit flags being true makes possiblePlace false in UpdateView.
	/// </summary>
	private bool isLevelLock;
	private bool isFPLimit;
	private bool isCountLimit;
	private bool possiblePlace;
	/// <summary>
	/// Set by OnPressSlot, cleared by release or when placement starts; Update acts only while it
	/// is true.
	/// </summary>
	private bool isPressed;
	/// <summary>
	/// Pointer position when the press began, used by Update to measure the drag distance.
	/// </summary>
	private Vector3 screenPos;
	private float yDelta;
	private float xDelta;
	private bool isShowTooltip;
	/// <summary>
	/// Seconds the press has been held, compared with the 0.3 s tooltip threshold.
	/// </summary>
	private float timeDelta;
	/// <summary>
	/// Requirement last passed to SetFPLimit, reported by the point-lack tooltip.
	/// </summary>
	private int fieldPointLimit;
	private GridObjectController targetCtrl;

	#endregion
	/// <summary>
	/// cellData must be a PropCellData; otherwise the as-cast yields null and reading Data throws.
	/// </summary>
	public override void UpdateData(IReuseCellData cellData)
	{
		var cell = cellData as PropCellData;
		UpdateView(cell.Data);
	}
	/// <summary>
	/// Cells are reused across rows, so every flag, price and view is reset first; otherwise state
	/// from the previously shown prop would leak into this one.
	/// </summary>
	private void UpdateView(PropInfoData propInfo)
	{
		this.avatarLevel = ManagerBase<DataManager>.Instance.GetMyAvatar().Level;

		this.propInfo = propInfo;

		this.isPressed = false;

		this.isCountLimit = false;
		this.isFPLimit = false;
		this.isLevelLock = false;

		this.fieldPointLimit = 0;

		this.priceCoin = 0;
		this.priceCrystal = 0;
		this.priceHeart = 0;

		this.propCount.gameObject.SetActive(false);

		this.levelLockView.SetActive(false);
		this.fieldPointView.SetActive(false);
		this.collectedView.SetActive(false);
		this.priceView.SetActive(false);
		this.newView.SetActive(false);

		// New marker appears while fewer are placed than allowed, e.g. 1 placed of 3 possible
		// shows it; FieldDeco, SpecialtyMaker and Facility never show it. Types not listed keep
		// all views hidden and no limits.
		switch(propInfo.idType)
		{
		case IdentifierType.Farm:
			{
				SetFarmSlot();

				newView.SetActive(propInfo.possibleCount > propInfo.inFieldCount);
			}
			break;

		case IdentifierType.Tree:
			{
				SetTreeSlot();

				newView.SetActive(propInfo.possibleCount > propInfo.inFieldCount);
			}
			break;

		case IdentifierType.Ranch:
			{
				SetRanchSlot();

				newView.SetActive(propInfo.possibleCount > propInfo.inFieldCount);
			}
			break;

		case IdentifierType.Livestock:
			{
				SetLiveStockSlot();

				newView.SetActive(propInfo.possibleCount > propInfo.inFieldCount);
			}
			break;

		case IdentifierType.FieldDeco:
			{
				SetFieldDecoSlot();
			}
			break;

		case IdentifierType.SpecialtyMaker:
			{
				SetSpecialtyMakerSlot();
			}
			break;

		case IdentifierType.Factory:
			{
				SetFactorySlot();

				newView.SetActive(propInfo.possibleCount > propInfo.inFieldCount);
			}
			break;

		case IdentifierType.Aquarium:
			{
				SetAquariumSlot();

				newView.SetActive(propInfo.possibleCount > propInfo.inFieldCount);
			}
			break;

		case IdentifierType.Laboratory:
			{
				SetLaboratorySlot();

				newView.SetActive(propInfo.possibleCount > propInfo.inFieldCount);
			}
			break;

		case IdentifierType.CraftShop:
			{
				SetCraftShopSlot();

				newView.SetActive(propInfo.possibleCount > propInfo.inFieldCount);
			}
			break;

		case IdentifierType.Facility:
			{
				SetFacilitySlot();
			}
			break;
		}

		// Computed after the per-type setup because those methods are what set the three flags.
		this.possiblePlace = !isLevelLock && !isFPLimit && !isCountLimit;
	}

	/// <summary>
	/// Clears any material and tint, undoing grayscale left from an earlier prop, so the per-type
	/// methods call it before applying the lock look.
	/// </summary>
	private void SetPropTexture(Texture texture) 
	{
		this.propTexture.enabled = true;
		
		this.propTexture.material = null;
		this.propTexture.mainTexture = texture;

		this.propTexture.color = Color.white;

	}

	/// <summary>
	/// Does nothing unless a level or field-point limit applies; the field-point view is only shown
	/// for Factory, Laboratory and Aquarium even though other types also call SetFPLimit.
	/// </summary>
	private void SetLimitView()
	{
		if(!isLevelLock && !isFPLimit)
		{
			return;
		}

		levelLockView.SetActive(isLevelLock);

		if(propInfo.idType == IdentifierType.Factory || propInfo.idType == IdentifierType.Laboratory ||
			propInfo.idType == IdentifierType.Aquarium)
		{
			fieldPointView.SetActive(isFPLimit);
		}
	}

	/// <summary>
	/// Skipped for FieldDeco and SpecialtyMaker and when possibleCount is 0, leaving isCountLimit
	/// false. Example: 2 placed of 2 possible shows "2 / 2" in red and sets isCountLimit.
	/// </summary>
	private void SetCount()
	{
		if(propInfo.idType == IdentifierType.FieldDeco || propInfo.idType == IdentifierType.SpecialtyMaker)
		{
			return;
		}

		if(propInfo.possibleCount == 0)
		{
			return;
		}

		this.propCount.gameObject.SetActive(true);
		this.propCount.text = propInfo.inFieldCount.ToString() + " / " + propInfo.possibleCount.ToString();

		this.isCountLimit = (propInfo.inFieldCount >= propInfo.possibleCount);
		this.propCount.color = this.isCountLimit ? Color.red : Color.white;
	}

	/// <summary>
	/// Farm rows have no level limit; 1 is passed, so only an avatar level below 1 would lock, and
	/// the icon is loaded with bundle -1.
	/// </summary>
	private void SetFarmSlot()
	{
		QuavaRix.Blueprint.Farm table = BlueprintStorage.Instance.Tables.Farm[propInfo.refId];

		this.SetPropTexture(ResourceHelper.GetPropIconTextureByName(-1, table.Exterior));
		this.propName.text = table.L10N().ExtName;

		this.SetLevelPrice((short)1, table.Price, 0, 0);
		if(isLevelLock)
		{
			// A new grayscale material with ratio 0.9 plus the disabled tint marks a level-locked
			// prop.
			this.propTexture.material = new Material(Shader.Find("Unlit/Transparent Grayscaled"));
			this.propTexture.material.SetFloat("_Ratio", 0.9f);
			this.propTexture.color = disabledIconColor;
		}

		SetLimitView();

		SetCount();
	}

	private void SetTreeSlot()
	{
		QuavaRix.Blueprint.Tree table = BlueprintStorage.Instance.Tables.Tree[propInfo.refId];

		this.SetPropTexture(ResourceHelper.GetPropIconTextureByName(table.BundleNumber, table.Name));
		this.propName.text = table.L10N().ExtName;
		this.SetLevelPrice(table.LevLimit, table.Price, 0, 0);

		if(isLevelLock)
		{
			this.propTexture.material = new Material(Shader.Find("Unlit/Transparent Grayscaled"));
			this.propTexture.material.SetFloat("_Ratio", 0.9f);
			this.propTexture.color = disabledIconColor;
		}

		SetLimitView();
		SetCount();
	}

	private void SetRanchSlot()
	{
		QuavaRix.Blueprint.Ranch table = BlueprintStorage.Instance.Tables.Ranch[propInfo.refId];

		this.SetPropTexture(ResourceHelper.GetPropIconTextureByName(table.BundleNumber, table.Exterior));
		this.propName.text = table.L10N().ExtName;

		// Ranch lock and price depend on how many are already placed, so they come from the
		// per-instance open list instead of SetLevelPrice.
		List<BlueprintStorage.OpenLevelLimit> levelList  = BlueprintStorage.Instance.GetRanchOpenValue(table.ID);
		this.SetLevelPriceOPenType(levelList); 

		if(isLevelLock)
		{
			this.propTexture.material = new Material(Shader.Find("Unlit/Transparent Grayscaled"));
			this.propTexture.material.SetFloat("_Ratio", 0.9f);
			this.propTexture.color = disabledIconColor;
		}

		SetLimitView();
		SetCount();
	}

	private void SetLiveStockSlot()
	{
		QuavaRix.Blueprint.Livestock table = BlueprintStorage.Instance.Tables.Livestock[propInfo.refId];

		this.SetPropTexture(ResourceHelper.GetItemIconTextureByName(table.Name));
		this.propName.text = table.L10N().ExtName;

		// Livestock uses a price computed by DataHelper rather than the table's base price.
		int newPrice = DataHelper.calcCurrentLiveStockPrice(table);

		this.SetLevelPrice(table.LevLimit, newPrice, 0, 0);

		if(isLevelLock)
		{
			this.propTexture.material = new Material(Shader.Find("Unlit/Transparent Grayscaled"));
			this.propTexture.material.SetFloat("_Ratio", 0.9f);
			this.propTexture.color = disabledIconColor;
		}

		SetLimitView();
		SetCount();
	}

	private void SetFieldDecoSlot()
	{
		QuavaRix.Blueprint.Artifact table = BlueprintStorage.Instance.Tables.Artifact[propInfo.refId];

		this.SetPropTexture(ResourceHelper.GetFieldDecoIconTextureByName(table.BundleNumber, table.Exterior));
		this.propName.text = table.L10N().ExtName;

		MyAvatarData avatar = ManagerBase<DataManager>.Instance.GetMyAvatar();
		// Unused owned artifacts of this ID; when there are any, the slot shows the owned count
		// instead of a price, and all three cached prices become 0.
		int colleted = avatar.GetUnusedArtifactItemCount(table.ID);
		if(colleted == 0)
		{
			this.SetLevelPrice(table.LevLimit, table.PriceCoin, table.PriceCrystal, table.PriceHeart);
			if(isLevelLock)
			{
				this.propTexture.material = new Material(Shader.Find("Unlit/Transparent Grayscaled"));
				this.propTexture.material.SetFloat("_Ratio", 0.9f);
				this.propTexture.color = disabledIconColor;
			}
		}
		else
		{
			this.priceView.SetActive(false);
			this.levelLockView.SetActive(false);

			this.collectedView.SetActive(true);
			// The grade badge is hidden for decorations but shown for specialty makers.
			this.collectedView.transform.Find("Level").gameObject.SetActive(false);
			this.collectedView.transform.Find("Label").GetComponent<UILabel>().text = colleted.ToString();

			this.possiblePlace = true;
			this.priceCoin = 0;
			this.priceCrystal = 0;
			this.priceHeart = 0;
		}

		if(isLevelLock)
		{
			this.propTexture.material = new Material(Shader.Find("Unlit/Transparent Grayscaled"));
			this.propTexture.material.SetFloat("_Ratio", 0.9f);
			this.propTexture.color = disabledIconColor;
		}

		SetLimitView();
	}

	private void SetSpecialtyMakerSlot()
	{
		QuavaRix.Blueprint.Specialty table = BlueprintStorage.Instance.Tables.Specialty[propInfo.refId];

		this.SetPropTexture(ResourceHelper.GetFieldDecoIconTextureByName(table.BundleNumber, table.Exterior));
		this.propName.text = table.L10N().ExtName;

		MyAvatarData avatar = ManagerBase<DataManager>.Instance.GetMyAvatar();
		// Same owned-versus-buy split as field decorations, with the collected view also showing
		// the blueprint's Grade.
		int colleted = avatar.GetUnusedSpecialtyMakerCount(table.ID);
		if(colleted == 0)
		{
			this.SetLevelPrice(table.LevLimit, table.PriceCoin, table.PriceCrystal, table.PriceHeart);
		}
		else
		{
			this.priceView.SetActive(false);
			this.levelLockView.SetActive(false);

			this.collectedView.SetActive(true);
			this.collectedView.transform.Find("Label").GetComponent<UILabel>().text = colleted.ToString();
			this.collectedView.transform.Find("Level").gameObject.SetActive(true);
			this.collectedView.transform.Find("Level/Label").GetComponent<UILabel>().text = table.Grade.ToString();

			this.possiblePlace = true;
			this.priceCoin = 0;
			this.priceCrystal = 0;
			this.priceHeart = 0;
		}

		if(isLevelLock)
		{
			this.propTexture.material = new Material(Shader.Find("Unlit/Transparent Grayscaled"));
			this.propTexture.material.SetFloat("_Ratio", 0.9f);
			this.propTexture.color = disabledIconColor;
		}

		SetLimitView();
	}

	private void SetFactorySlot()
	{
		QuavaRix.Blueprint.Factory table = BlueprintStorage.Instance.Tables.Factory[propInfo.refId];

		this.SetPropTexture(ResourceHelper.GetFactoryIconTextureByName(table.BundleNumber, table.Name));
		this.propName.text = table.L10N().ExtName;

		List<BlueprintStorage.OpenLevelLimit> levelList  = BlueprintStorage.Instance.GetFactoryOpenValue(table.ID);
		this.SetLevelPriceOPenType(levelList);

		// Field-point requirements exist only for the first two factories: none placed uses
		// FieldPointLimit1, one placed uses FieldPointLimit2, two or more apply no field-point
		// check.
		if(!isLevelLock)
		{
			if(propInfo.inFieldCount == 0)
			{
				SetFPLimit(table.FieldPointLimit1);
			}
			else if(propInfo.inFieldCount == 1)
			{
				SetFPLimit(table.FieldPointLimit2);
			}
		}

		if(isLevelLock)
		{
			this.propTexture.material = new Material(Shader.Find("Unlit/Transparent Grayscaled"));
			this.propTexture.material.SetFloat("_Ratio", 0.9f);
			this.propTexture.color = disabledIconColor;
		}

		SetLimitView();
		SetCount();
	}

	private void SetAquariumSlot()
	{
		QuavaRix.Blueprint.Aquarium table = BlueprintStorage.Instance.Tables.Aquarium[propInfo.refId];

		this.propName.text = table.L10N().ExtName;

		// Counted by GroupID; when one already exists, all price, lock and field-point views stay
		// hidden and prices keep the zeros from UpdateView.
		int count = ManagerBase<DataManager>.Instance.ExistAquarium(table.GroupID);
		if(count == 0)
		{
			SetFPLimit(table.FieldPointLimit);
			this.SetLevelPrice(table.LevLimit, table.Price, 0, 0);
		}
		else
		{
			this.collectedView.SetActive(false);
			this.priceView.SetActive(false);
			this.levelLockView.SetActive(false);
			this.fieldPointView.SetActive(false);
		}

		this.SetPropTexture(ResourceHelper.GetBuildingExteriorIconTextureByName(table.BundleNumber, table.Exterior));
		if(isLevelLock)
		{
			this.propTexture.material = new Material(Shader.Find("Unlit/Transparent Grayscaled"));
			this.propTexture.material.SetFloat("_Ratio", 0.9f);
			this.propTexture.color = disabledIconColor;
		}

		SetLimitView();
		SetCount();
	}

	private void SetLaboratorySlot()
	{
		QuavaRix.Blueprint.Laboratory table = BlueprintStorage.Instance.Tables.Laboratory[propInfo.refId];

		this.propName.text = table.L10N().ExtName;

		// Counted by ID; an existing laboratory hides price, lock and field-point views, leaving
		// the zeroed prices.
		int count = ManagerBase<DataManager>.Instance.ExistLaboratory(table.ID);
		if(count == 0)
		{
			SetFPLimit(table.FieldPointLimit);
			this.SetLevelPrice(table.LevLimit, table.Price, 0, 0);
		}
		else
		{
			this.collectedView.SetActive(false);
			this.priceView.SetActive(false);
			this.levelLockView.SetActive(false);
			this.fieldPointView.SetActive(false);
		}

		this.SetPropTexture(ResourceHelper.GetBuildingExteriorIconTextureByName(table.BundleNumber, table.Exterior));
		if(isLevelLock)
		{
			this.propTexture.material = new Material(Shader.Find("Unlit/Transparent Grayscaled"));
			this.propTexture.material.SetFloat("_Ratio", 0.9f);
			this.propTexture.color = disabledIconColor;
		}

		SetLimitView();
		SetCount();
	}

	private void SetCraftShopSlot()
	{
		QuavaRix.Blueprint.CraftShop table = BlueprintStorage.Instance.Tables.CraftShop[propInfo.refId];

		this.propName.text = table.L10N().ExtName;

		// Same rule as the laboratory: only the first craft shop of an ID gets a price, level and
		// field-point check.
		int count = ManagerBase<DataManager>.Instance.ExistCraftShop(table.ID);
		if(count == 0)
		{
			SetFPLimit(table.FieldPointLimit);
			this.SetLevelPrice(table.LevLimit, table.Price, 0, 0);
		}
		else
		{
			this.collectedView.SetActive(false);
			this.priceView.SetActive(false);
			this.levelLockView.SetActive(false);
			this.fieldPointView.SetActive(false);
		}

		this.SetPropTexture(ResourceHelper.GetBuildingExteriorIconTextureByName(table.BundleNumber, table.Exterior));
		if(isLevelLock)
		{
			this.propTexture.material = new Material(Shader.Find("Unlit/Transparent Grayscaled"));
			this.propTexture.material.SetFloat("_Ratio", 0.9f);
			this.propTexture.color = disabledIconColor;
		}

		SetLimitView();
		SetCount();
	}

	/// <summary>
	/// Facility does not call SetLimitView; SetLevelPrice alone shows or hides the lock view.
	/// </summary>
	private void SetFacilitySlot()
	{
		QuavaRix.Blueprint.Facility table = BlueprintStorage.Instance.Tables.Facility[propInfo.refId];

		this.SetLevelPrice(table.LevLimit, table.PriceCoin, table.PriceCrystal, table.PriceHeart);
		this.SetPropTexture(ResourceHelper.GetFieldDecoIconTextureByName(table.BundleNumber, table.Exterior));
		this.propName.text = table.L10N().ExtName;

		if(isLevelLock)
		{
			this.propTexture.material = new Material(Shader.Find("Unlit/Transparent Grayscaled"));
			this.propTexture.material.SetFloat("_Ratio", 0.9f);
			this.propTexture.color = disabledIconColor;
		}

		SetCount();
	}

	/// <summary>
	/// Shows one icon per non-zero currency and a label with the sum of all three. Example: avatar
	/// level 5 with levelLimit 7 locks the slot, shows the level view and hides the price; with
	/// coin 100 and the others 0, the label reads 100 beside the coin icon.
	/// </summary>
	private void SetLevelPrice(short levelLimit, int coin, int crystal, int heart)
	{
		priceCoin = coin;
		priceCrystal = crystal;
		priceHeart = heart;

		this.priceView.transform.Find("IconCoin").gameObject.SetActive(priceCoin != 0);
		this.priceView.transform.Find("IconCrystal").gameObject.SetActive(priceCrystal != 0);
		this.priceView.transform.Find("IconHeart").gameObject.SetActive(priceHeart != 0);

		this.isLevelLock = this.avatarLevel < levelLimit;

		this.levelLockView.transform.Find("Level").GetComponent<UILabel>().text = StringUtil.GetLevel(levelLimit);

		int price = priceCoin + priceCrystal + priceHeart;
		this.priceView.transform.Find("Label").GetComponent<UILabel>().text = price.ToNumberString();

		this.levelLockView.SetActive(isLevelLock);
		this.priceView.SetActive(!isLevelLock);
	}

	/// <summary>
	/// Picks the open-list entry for the next instance at index min(possibleCount, inFieldCount).
	/// Example: possible 2, placed 1 uses entry 1. When the list length equals possibleCount and
	/// all are placed, it returns at once, leaving isLevelLock false and the views hidden.
	/// </summary>
	private void SetLevelPriceOPenType(List<BlueprintStorage.OpenLevelLimit> openLevList)
	{
		if( openLevList.Count == propInfo.possibleCount &&  propInfo.possibleCount == propInfo.inFieldCount)
		{
			return;
		}

		int idx = Mathf.Min( propInfo.possibleCount, propInfo.inFieldCount);
		BlueprintStorage.OpenLevelLimit nextInfo = openLevList[idx];
		if(nextInfo == null) return;

		// Each entry supplies its own level and a cost in either coins or crystals, never hearts.
		this.levelLockView.transform.Find("Level").GetComponent<UILabel>().text = StringUtil.GetLevel(nextInfo.level);
		this.isLevelLock = this.avatarLevel < nextInfo.level;
		this.priceView.transform.Find("Label").GetComponent<UILabel>().text = nextInfo.cost.ToNumberString();
		this.priceView.transform.Find("IconCoin").gameObject.SetActive(!nextInfo.isCrystal);
		this.priceView.transform.Find("IconCrystal").gameObject.SetActive(nextInfo.isCrystal);
		this.priceView.transform.Find("IconHeart").gameObject.SetActive(false);

		this.levelLockView.SetActive(isLevelLock);

		// All currently possible instances are placed but the list has more entries: the price
		// stays hidden while the lock view still shows the next entry's level.
		if(openLevList.Count > (propInfo.possibleCount)  && propInfo.possibleCount == propInfo.inFieldCount)
		{
			this.priceView.SetActive(false);
		}
		else
		{
			this.priceView.SetActive(!isLevelLock);
		}

		// Heart price is not touched here; it keeps the zero set in UpdateView.
		priceCoin = nextInfo.isCrystal ? 0 : nextInfo.cost;
		priceCrystal = nextInfo.isCrystal ? nextInfo.cost : 0;
	}

	/// <summary>
	/// Compares the requirement with the town's current FieldPoint. Example: limit 500 with 300
	/// points sets isFPLimit and draws the label red with a white outline; otherwise white with a
	/// black outline.
	/// </summary>
	private void SetFPLimit(int fieldPointLimit)
	{
		this.isFPLimit = fieldPointLimit > ManagerBase<DataManager>.Instance.GetMyTown().FieldPoint;
		this.fieldPointLimit = fieldPointLimit;

		UILabel fpLabel = fieldPointView.transform.Find("Label").GetComponent<UILabel>();
		fpLabel.text = fieldPointLimit.ToNumberString();

		if(isFPLimit)
		{
			fpLabel.color = this.disableFontColor;
			fpLabel.effectColor = this.disableOutColor;
		}
		else
		{
			fpLabel.color = this.enableFontColor;
			fpLabel.effectColor = this.enableOutColor;
		}
	}

	/// <summary>
	/// Records where the press began and restarts the hold timer; the touch-begin notifications are
	/// queued through JobHelper instead of running inside the press callback.
	/// </summary>
	public void OnPressSlot(GameObject slot)
	{
		isPressed = true;
		timeDelta = 0.0f;

		Camera cam = UICamera.currentCamera;
		Ray ray = new Ray();
		ManagerBase<InputManager>.Instance.GetCurrentDeveice().TouchInputRay(cam, ref ray, ref screenPos);

		JobHelper.Push(
			delegate{
				ManagerBase<InputManager>.Instance.SetTouchBeginValid();
				ManagerBase<UIManager>.Instance.SetTouchBegin(true);
			}
		);
	}

	/// <summary>
	/// Ends the press and hides the description tooltip only if this slot opened it.
	/// </summary>
	public void OnReleaseSlot()
	{
		isPressed = false;
		yDelta = 0.0f;
		xDelta = 0.0f;
		timeDelta = 0.0f;

		HideDescToolTip();
	}

	/// <summary>
	/// Hides before showing so repeated clicks never stack point-lack tooltips; one is shown only
	/// when the field-point limit is unmet.
	/// </summary>
	public void OnClickSlot()
	{
		HidePointLackToolTip();

		ShowPointLackToolTip();
	}

	/// <summary>
	/// The description tooltip is left for OnReleaseSlot to hide.
	/// </summary>
	public void OnDragOutSlot()
	{
		// only point-lack 
		HidePointLackToolTip();
	}

	/// <summary>
	/// Skips if the tooltip is already open, possibly from another slot; isShowTooltip records that
	/// this slot owns it so HideDescToolTip closes only its own.
	/// </summary>
	private void ShowDescToolTip()
	{
		if(ManagerBase<WidgetManager>.Instance.IsWidgetActive("Tooltip Prop Action"))
		{
			return;
		}

		this.isShowTooltip = true;

		TooltipPropAction toolTip = ManagerBase<WidgetManager>.Instance.ShowWidget("Tooltip Prop Action") as TooltipPropAction;
		toolTip.UpdateView(propInfo.refId, this.transform, this.propInfo.idType, false, 0.0f);
	}

	public int GetRefId()
	{
		if(propInfo == null)
		{
			return -1;		
		}
		return propInfo.refId;
	}

	private void HideDescToolTip()
	{
		if(isShowTooltip)
		{
			isShowTooltip = false;
			ManagerBase<WidgetManager>.Instance.HideWidget("Tooltip Prop Action");
		}
	}

	private void ShowPointLackToolTip()
	{
		if(isFPLimit)
		{
			// The tooltip is positioned at this slot and told the required points.
			TooltipFieldPointLack fp = ManagerBase<WidgetManager>.Instance.ShowWidget("Tooltip Point Lack") as TooltipFieldPointLack;
			fp.target = this.transform;
			fp.limitPoint = this.fieldPointLimit;
		}
	}

	private void HidePointLackToolTip()
	{
		ManagerBase<WidgetManager>.Instance.HideWidget("Tooltip Point Lack");
	}

	/// <summary>
	/// The hold timer only runs until the tooltip is shown, because isShowTooltip stops the first
	/// block.
	/// </summary>
	void Update()
	{
		if(isPressed && !isShowTooltip)
		{
			timeDelta += Time.deltaTime; 

			if(timeDelta > 0.3f)
			{
				this.ShowDescToolTip();
			}
		}

		// Drag-to-place needs no limit in force; a locked or limited slot can still show its
		// tooltip but never starts placement.
		if(isPressed && possiblePlace)
		{
			Camera cam = UICamera.currentCamera;
			Vector3 inputPos = Vector3.zero;
			Ray ray = new Ray();
			ManagerBase<InputManager>.Instance.GetCurrentDeveice().TouchInputRay(cam, ref ray, ref inputPos);

			// Upward movement minus a tenth of the sideways movement must exceed 80. Example: up
			// 90 and sideways 50 gives 90 - 5 = 85, so placement starts; clearing isPressed makes
			// it fire once per press.
			yDelta = inputPos.y - screenPos.y;
			xDelta = inputPos.x - screenPos.x;

			if(yDelta - Mathf.Abs(xDelta * 0.1f) > 80.0f && isPressed)
			{
				isPressed = false;
				Camera currentCamera = NGUITools.FindCameraForLayer(this.gameObject.layer);
				// Slot's screen position, passed so placement begins from the slot.
				Vector3 pos = currentCamera.WorldToScreenPoint(this.transform.position);
				this.HideDescToolTip();

				if(propInfo.idType == IdentifierType.FieldDeco)
				{
					QuavaRix.Blueprint.Artifact table = BlueprintStorage.Instance.Tables.Artifact[propInfo.refId];
					// Name-plate artifacts are placed under IdentifierType.NamePlate instead of
					// FieldDeco.
					if(table.Type ==  ArtifactType.NamePlate)
					{
						ManagerBase<UIManager>.Instance.ChangeState(new UIStatePlaceOutdoor(propInfo.refId, IdentifierType.NamePlate, pos, priceCoin, priceCrystal, priceHeart, false));
					}
					else
					{
						ManagerBase<UIManager>.Instance.ChangeState(new UIStatePlaceOutdoor(propInfo.refId, propInfo.idType, pos, priceCoin, priceCrystal, priceHeart, false));
					}
				}
				else
				{
					ManagerBase<UIManager>.Instance.ChangeState(new UIStatePlaceOutdoor(propInfo.refId, propInfo.idType, pos, priceCoin, priceCrystal, priceHeart, false));
				}
			}
		}
	}
}

/// <summary>
/// Row data for the reuse scroll view, pairing the row index with the prop it shows.
/// </summary>
public class PropCellData : IReuseCellData
{
	public PropCellData(int index, PropInfoData data)
	{
		this.Index = index;
		this.Data = data;
	}

	public int Index {get; set;}
	public PropInfoData Data {get; set;}
}
