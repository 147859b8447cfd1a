/*
 * Shows the upgrade panel for one building. The caller sets the building kind, id and blueprint
 * id, and the next view update rebuilds the panel from the blueprint tables. OnUpdateView hides
 * the grid entries, resets the cost state and calls one of four per-kind builders. Each builder
 * finds the next-grade record, collects its materials and coin price, and fills the before/after
 * icons, names, stat rows, level lock and description. OnClickOK later reads those fields and,
 * after a quest check for dummy shops, passes them to the requirement widget.
 */
using System.Collections.Generic;
using QuavaRix;
using QuavaRix.Blueprint;
using UnityEngine;

// 건물 업그레이드 정보.
// 비워 있는 건물에 신규 건물 건설도 업그레이드 정보 팝업 통해 처리.
public class BuildingUpgradeWidget : PopupBaseType1
{
	/// <summary>
	/// Every child is deactivated at the start of each view update, and Reposition runs after the
	/// builders finish, so the grid arranges only the entries that end up active.
	/// </summary>
	public UIGrid grid;
	public Transform sizeView;
	public Transform standView;
	public Transform riverFishView;
	public Transform seaFishView;
	/// <summary>
	/// This object carries the requirement widget that OnClickOK activates and fills with the cost
	/// gathered here.
	/// </summary>
	public GameObject requirementView;

	// 타겟 건물 정보.
	private IdentifierType targetBuildingType;
	private long buildingId;
	private int buildingRefId;

	// 업그레이드 대상 정보.
	private int nextBuildingRefId;
	/// <summary>
	/// The current and next names are kept so that OnClickOK can hand them to the requirement
	/// widget along with the cost.
	/// </summary>
	private string currentName;
	private string nextName;
	private QuavaRix.Blueprint.Shop nextShopRef;
	private QuavaRix.Blueprint.House nextHouseRef;
	private QuavaRix.Blueprint.Aquarium nextAquarium;
	private QuavaRix.Blueprint.BeautyShop nextBeautyShop;

	// 업그레이드 비용.
	private List<MaterialItem> materials = new List<MaterialItem>();
	/// <summary>
	/// Only the Shop and Aquarium builders set this, so for House and BeautyShop it stays at the 0
	/// written by the reset.
	/// </summary>
	private int upgradeCoin;

	/// <summary>
	/// All the layout code below looks up its labels by paths that begin with "Child", the same
	/// object handed to SetupViewTransform here.
	/// </summary>
	protected override void Start()
	{
		base.Start();

		// 컨텐츠 영역을 찾는다.
		SetupViewTransform(transform.Find("Child"));
	}

	/// <summary>
	/// Runs the builder that matches targetBuildingType. A kind outside the four leaves only the
	/// cleared grid and cost state.
	/// </summary>
	protected override void OnUpdateView()
	{
		// 리스트를 비운다.
		for (int i = 0; i < grid.transform.childCount; ++i)
			grid.transform.GetChild(i).gameObject.SetActive(false);

		// The cost state is reset before the builder runs, so a builder that finds no next grade
		// leaves the materials empty and the coin at 0.
		materials.Clear();
		upgradeCoin = 0;
		nextShopRef = null;
		nextHouseRef = null;

		if (targetBuildingType == IdentifierType.Shop)
			ResetLayoutShop();
		else if (targetBuildingType == IdentifierType.House)
			ResetLayoutHouse();
		else if (targetBuildingType == IdentifierType.Aquarium)
			ResetLayoutAquarium();
		else if (targetBuildingType == IdentifierType.BeautyShop)
			ResetLayoutBeautyShop();

		// This runs after the builder so that entries it activates are laid out too.
		grid.Reposition();
	}

	#region Events

	public void OnClickClose()
	{
		UIManager.Instance.ChangeToBasicState();
	}

	/// <summary>
	/// Back navigation takes the same path as the close button.
	/// </summary>
	private void OnNavigateBack()
	{
		OnClickClose();
	}

	#endregion

	#region Layout, Activation

	/// <summary>
	/// Sets the target; the layout is built on the next view update, which reads these three
	/// fields. What an earlier target left (the widget is kept between openings) is cleared.
	/// </summary>
	public void SetTargetInfo(IdentifierType buildingType, long buildingId, int buildingRefId)
	{
		this.targetBuildingType = buildingType;
		this.buildingId = buildingId;
		this.buildingRefId = buildingRefId;
		this.nextShopRef = null;
		this.nextHouseRef = null;
		this.nextAquarium = null;
		this.nextBeautyShop = null;
		this.materials.Clear();
		this.upgradeCoin = 0;
	}

	/// <summary>
	/// Finds the next grade through DataHelper.GetNextGradeShop, using the current shop's type and
	/// grade. If that returns null, the method returns before touching any label.
	/// </summary>
	private void ResetLayoutShop()
	{
		var current = BlueprintStorage.Instance.Tables.Shop[buildingRefId];
		nextShopRef = DataHelper.GetNextGradeShop(current.ShopType, current.Grade);
		if (nextShopRef == null)
			return;

		nextBuildingRefId = nextShopRef.ID;
		upgradeCoin = nextShopRef.Price;

		if (nextShopRef.Material1 != null) materials.Add(nextShopRef.Material1);
		if (nextShopRef.Material2 != null) materials.Add(nextShopRef.Material2);
		if (nextShopRef.Material3 != null) materials.Add(nextShopRef.Material3);

		// 타이틀.
		var title = transform.Find("Child/Title/WidgetTitle").GetComponent<WidgetTitle>();
		// The title reads as the next building's localized name, then a space, then the localized
		// "Title_Upgrade" string.
		title.SetString(BlueprintExtensions.L10N(nextShopRef).ExtName + " " + StringUtil.GetUIString("Title_Upgrade"));

		// 건물 이미지, 이름.
		transform.Find("Child/Info/Before/Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetBuildingExteriorIconTextureByName(current.BundleNumber, current.Exterior);
		transform.Find("Child/Info/After/Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetBuildingExteriorIconTextureByName(nextShopRef.BundleNumber, nextShopRef.Exterior);

		currentName = BlueprintExtensions.L10N(current).ExtName;
		nextName = BlueprintExtensions.L10N(nextShopRef).ExtName;

		transform.Find("Child/Info/Before/Grade").GetComponent<UILabel>().text = BlueprintExtensions.L10N(current).ExtName;
		transform.Find("Child/Info/After/Grade").GetComponent<UILabel>().text = BlueprintExtensions.L10N(nextShopRef).ExtName;

		// 재화 사용 표시. Shop은 코인 사용.
		transform.Find("Child/Info/After/Coin").gameObject.SetActive(true);
		transform.Find("Child/Info/After/Coin/Qtys").GetComponent<UILabel>().text = nextShopRef.Price.ToString();
		// The price label gets one color when the avatar's coin covers the price and another when
		// it does not. For example, 500 coins against a price of 800 gives the second color.
		transform.Find("Child/Info/After/Coin/Qtys").GetComponent<UILabel>().color = ManagerBase<DataManager>.Instance.GetMyAvatar().Money.Coin >= nextShopRef.Price ? new Color32(0xFF, 0xE3, 0x00, 0xFF) : new Color32(0xFF, 0x00, 0x00, 0xFF);

		// 진열대 증감 정보.
		standView.gameObject.SetActive(true);
		standView.Find("Before/Label").GetComponent<UILabel>().text = current.StandCount.ToString();
		standView.Find("After/Label").GetComponent<UILabel>().text = nextShopRef.StandCount.ToString();

		// 업그레이드 레벨 제한.
		bool passedLevelLimit = ManagerBase<DataManager>.Instance.GetMyAvatar().Level >= nextShopRef.LevLimit;
		// The button is enabled only when the avatar level reaches LevLimit. For example, level 10
		// against a limit of 12 disables it, shows LevelLock and hides Text.
		transform.Find("Child/Button").GetComponent<TButtonEnabler>().enableButton = passedLevelLimit;
		transform.Find("Child/Button/LevelLock").gameObject.SetActive(!passedLevelLimit);
		transform.Find("Child/Button/Text").gameObject.SetActive(passedLevelLimit);
		// Here the raw LevLimit number is written, while the House and Aquarium builders format it
		// with StringUtil.GetLevel.
		if (!passedLevelLimit)
			transform.Find("Child/Button/LevelLock/Text").GetComponent<UILabel>().text = nextShopRef.LevLimit.ToString();	// 건물 업그레이드는 req level로 한다.

		// 설명.
		transform.Find("Child/Desc").GetComponent<UILabel>().text = BlueprintExtensions.L10N(nextShopRef).Desc;
	}

	/// <summary>
	/// Takes the first House record, in the table's iteration order, whose grade is exactly one
	/// above the current grade; a grade 2 house looks for grade 3. Unlike the BeautyShop builder,
	/// it does not match on any group.
	/// </summary>
	private void ResetLayoutHouse()
	{
		var current = BlueprintStorage.Instance.Tables.House[buildingRefId];
		foreach (var item in BlueprintStorage.Instance.Tables.House.Records)
		{
			if (item.Value.Grade == current.Grade + 1)
			{
				nextHouseRef = item.Value;
				break;
			}
		}
		if (nextHouseRef == null)
			return;

		// House upgrades set no coin price, so upgradeCoin keeps its reset value of 0 and the coin
		// row is hidden below.
		nextBuildingRefId = nextHouseRef.ID;

		if (nextHouseRef.Material1 != null) materials.Add(nextHouseRef.Material1);
		if (nextHouseRef.Material2 != null) materials.Add(nextHouseRef.Material2);
		if (nextHouseRef.Material3 != null) materials.Add(nextHouseRef.Material3);

		// 타이틀.
		var title = transform.Find("Child/Title/WidgetTitle").GetComponent<WidgetTitle>();
		title.SetString(StringUtil.GetUIString("Title_Upgrade"));

		// 건물 이미지, 이름.
		transform.Find("Child/Info/Before/Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetBuildingExteriorIconTextureByName(current.BundleNumber, current.Name);
		// House icons are looked up by the record's Name, while the other builders use Exterior.
		transform.Find("Child/Info/After/Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetBuildingExteriorIconTextureByName(nextHouseRef.BundleNumber, nextHouseRef.Name);

		currentName = BlueprintExtensions.L10N(current).ExtName;
		nextName = BlueprintExtensions.L10N(nextHouseRef).ExtName;

		transform.Find("Child/Info/Before/Grade").GetComponent<UILabel>().text = BlueprintExtensions.L10N(current).ExtName;
		transform.Find("Child/Info/After/Grade").GetComponent<UILabel>().text = BlueprintExtensions.L10N(nextHouseRef).ExtName;

		// 재화 사용 표시. House는 코인 쓰지 않는다.
		transform.Find("Child/Info/After/Coin").gameObject.SetActive(false);

		// 개조안 증감 정보.
		sizeView.gameObject.SetActive(true);
		// The row shows the interior name with "Room_Interior_" removed, so "Room_Interior_A2"
		// shows as "A2".
		sizeView.Find("Before/Label").GetComponent<UILabel>().text = current.InteriorName.Replace("Room_Interior_", string.Empty);
		sizeView.Find("After/Label").GetComponent<UILabel>().text = nextHouseRef.InteriorName.Replace("Room_Interior_", string.Empty);

		// 업그레이드 레벨 제한.
		bool upgradeLevelLock = ManagerBase<DataManager>.Instance.GetMyAvatar().Level < nextHouseRef.LevLimit;
		// The flag here is the inverse of the one in the Shop builder, but the result is the same:
		// the button is disabled and LevelLock is shown when the level is below LevLimit.
		transform.Find("Child/Button").GetComponent<TButtonEnabler>().enableButton = !upgradeLevelLock;
		transform.Find("Child/Button/LevelLock").gameObject.SetActive(upgradeLevelLock);
		transform.Find("Child/Button/Text").gameObject.SetActive(!upgradeLevelLock);
		if (upgradeLevelLock)
			transform.Find("Child/Button/LevelLock/Text").GetComponent<UILabel>().text = StringUtil.GetLevel(nextHouseRef.LevLimit);	// 건물 업그레이드는 req level로 한다.

		// 설명.
		transform.Find("Child/Desc").GetComponent<UILabel>().text = BlueprintExtensions.L10N(nextHouseRef).Description;
	}

	/// <summary>
	/// Finds the next record the same way as the House builder (first match on grade + 1). It then
	/// fills the same rows as the Shop builder and adds two tank-count rows: river fish and sea
	/// fish.
	/// </summary>
	private void ResetLayoutAquarium()
	{
		var current = BlueprintStorage.Instance.Tables.Aquarium[buildingRefId];
		foreach (var item in BlueprintStorage.Instance.Tables.Aquarium.Records)
		{
			if (item.Value.Grade == current.Grade + 1)
			{
				nextAquarium = item.Value;
				break;
			}
		}
		if (nextAquarium == null)
			return;

		nextBuildingRefId = nextAquarium.ID;
		// upgradeCoin is passed to the requirement widget as the coin cost.
		upgradeCoin = nextAquarium.Price;

		if (nextAquarium.Material1 != null) materials.Add(nextAquarium.Material1);
		if (nextAquarium.Material2 != null) materials.Add(nextAquarium.Material2);
		if (nextAquarium.Material3 != null) materials.Add(nextAquarium.Material3);

		// 타이틀.
		var title = transform.Find("Child/Title/WidgetTitle").GetComponent<WidgetTitle>();
		title.SetString(BlueprintExtensions.L10N(nextAquarium).ExtName + " " + StringUtil.GetUIString("Title_Upgrade"));

		// 건물 이미지, 이름.
		transform.Find("Child/Info/Before/Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetBuildingExteriorIconTextureByName(current.BundleNumber, current.Exterior);
		transform.Find("Child/Info/After/Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetBuildingExteriorIconTextureByName(nextAquarium.BundleNumber, nextAquarium.Exterior);

		currentName = BlueprintExtensions.L10N(current).ExtName;
		nextName = BlueprintExtensions.L10N(nextAquarium).ExtName;

		transform.Find("Child/Info/Before/Grade").GetComponent<UILabel>().text = BlueprintExtensions.L10N(current).ExtName;
		transform.Find("Child/Info/After/Grade").GetComponent<UILabel>().text = BlueprintExtensions.L10N(nextAquarium).ExtName;

		// 재화 사용 표시. Aquarium은 코인 사용.
		transform.Find("Child/Info/After/Coin").gameObject.SetActive(true);
		transform.Find("Child/Info/After/Coin/Qtys").GetComponent<UILabel>().text = nextAquarium.Price.ToString();
		transform.Find("Child/Info/After/Coin/Qtys").GetComponent<UILabel>().color = ManagerBase<DataManager>.Instance.GetMyAvatar().Money.Coin >= nextAquarium.Price ? new Color32(0xFF, 0xE3, 0x00, 0xFF) : new Color32(0xFF, 0x00, 0x00, 0xFF);

		// 민물 어항 증감 정보.
		riverFishView.gameObject.SetActive(true);
		riverFishView.Find("Before/Label").GetComponent<UILabel>().text = current.RiverFishTank.ToString();
		riverFishView.Find("After/Label").GetComponent<UILabel>().text = nextAquarium.RiverFishTank.ToString();

		// 바다 어항 증감 정보.
		seaFishView.gameObject.SetActive(true);
		seaFishView.Find("Before/Label").GetComponent<UILabel>().text = current.SeaFishTank.ToString();
		seaFishView.Find("After/Label").GetComponent<UILabel>().text = nextAquarium.SeaFishTank.ToString();

		// 업그레이드 레벨 제한.
		bool passedLevelLimit = ManagerBase<DataManager>.Instance.GetMyAvatar().Level >= nextAquarium.LevLimit;
		transform.Find("Child/Button").GetComponent<TButtonEnabler>().enableButton = passedLevelLimit;
		transform.Find("Child/Button/LevelLock").gameObject.SetActive(!passedLevelLimit);
		transform.Find("Child/Button/Text").gameObject.SetActive(passedLevelLimit);
		if (!passedLevelLimit)
			transform.Find("Child/Button/LevelLock/Text").GetComponent<UILabel>().text = StringUtil.GetLevel(nextAquarium.LevLimit);	// 건물 업그레이드는 req level로 한다.

		// 설명.
		transform.Find("Child/Desc").GetComponent<UILabel>().text = BlueprintExtensions.L10N(nextAquarium).Desc;
	}

	/// <summary>
	/// Takes the first record in the same GroupID whose grade is one above the current grade. This
	/// builder adds no materials and no coin cost.
	/// </summary>
	private void ResetLayoutBeautyShop()
	{
		var current = BlueprintStorage.Instance.Tables.BeautyShop[buildingRefId];
		foreach (var item in BlueprintStorage.Instance.Tables.BeautyShop.Records)
		{
			if (current.GroupID == item.Value.GroupID && item.Value.Grade == current.Grade + 1)
			{
				nextBeautyShop = item.Value;
				break;
			}
		}
		if (nextBeautyShop == null)
			return;

		nextBuildingRefId = nextBeautyShop.ID;

		// 타이틀.
		var title = transform.Find("Child/Title/WidgetTitle").GetComponent<WidgetTitle>();
		title.SetString(BlueprintExtensions.L10N(nextBeautyShop).ExtName + " " + StringUtil.GetUIString("Title_Upgrade"));

		// 건물 이미지, 이름.
		transform.Find("Child/Info/Before/Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetBuildingExteriorIconTextureByName(current.BundleNumber, current.Exterior);
		transform.Find("Child/Info/After/Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetBuildingExteriorIconTextureByName(nextBeautyShop.BundleNumber, nextBeautyShop.Exterior);

		currentName = BlueprintExtensions.L10N(current).ExtName;
		nextName = BlueprintExtensions.L10N(nextBeautyShop).ExtName;

		transform.Find("Child/Info/Before/Grade").GetComponent<UILabel>().text = BlueprintExtensions.L10N(current).ExtName;
		transform.Find("Child/Info/After/Grade").GetComponent<UILabel>().text = BlueprintExtensions.L10N(nextBeautyShop).ExtName;

		// 재화 사용 표시. BeautyShop은 코인 쓰지 않지만 레이아웃 맞춤.
		transform.Find("Child/Info/After/Coin").gameObject.SetActive(true);
		// The coin and stand rows are shown with empty labels, so the layout keeps the same rows
		// as the Shop panel.
		transform.Find("Child/Info/After/Coin/Qtys").GetComponent<UILabel>().text = string.Empty;

		// 진열대 증감 정보. BeautyShop은 스탠드 증감 없지만 레이아웃 맞춤.
		standView.gameObject.SetActive(true);
		standView.Find("Before/Label").GetComponent<UILabel>().text = string.Empty;
		standView.Find("After/Label").GetComponent<UILabel>().text = string.Empty;

		// 업그레이드 레벨 제한.
		bool passedLevelLimit = true;
		// passedLevelLimit is always true here, so the button is always enabled and Text is always
		// shown.
		transform.Find("Child/Button").GetComponent<TButtonEnabler>().enableButton = passedLevelLimit;
		transform.Find("Child/Button/Lock").gameObject.SetActive(!passedLevelLimit);
		transform.Find("Child/Button/Text").gameObject.SetActive(passedLevelLimit);

		// 설명.
		transform.Find("Child/Desc").GetComponent<UILabel>().text = BlueprintExtensions.L10N(nextBeautyShop).Desc;
	}

	#endregion

	#region Event: Upgrade

	/// <summary>
	/// Reads only the fields left by the last view update, so OnUpdateView must have run for the
	/// current target before the click.
	/// </summary>
	public void OnClickOK()
	{
		// 메인 퀘스트 진행에 따라서 건설 가능한지 검사한다.
		if (nextShopRef != null)
		{
			var currentRef = BlueprintStorage.Instance.Tables.Shop[buildingRefId];
			// The quest gate applies only when the current shop record is marked Dummy, the
			// empty-lot case. Other shop upgrades and the other building kinds skip it.
			if (currentRef.Dummy)
			{
				// 다음 건물의 조건이 아직 완료 안되면 오픈 불가.
				if (nextShopRef.QuestLimit > ManagerBase<QuestManager>.Instance.MainQuestData.refId)
				{
					// For example, a QuestLimit of 120 with main quest refId 115 shows this alert
					// and stops, so the requirement view never opens.
					ManagerBase<WidgetManager>.Instance.AlertAt(transform.position, AlertMessageType.Prohibition, "Alert_NeedClearQuest");
					return;
				}
			}
		}

		// 업그레이드 팝업에 현재건물, 다음건물의 ID, 요구재료 정보를 넘겨준다.
		requirementView.SetActive(true);
		// The requirement view is activated before GetComponent. If it has no
		// BuildingUpgradeReqWidget, it stays active but nothing is filled.
		var popup = requirementView.GetComponent<BuildingUpgradeReqWidget>();
		if (popup != null)
		{
			// The widget receives the building id, the next-grade id rather than the current one,
			// the collected materials and coin, and both names.
			popup.SetTargetInfo(targetBuildingType, buildingId, nextBuildingRefId, materials, upgradeCoin, currentName, nextName);

			requirementView.transform.Find("BackGround").gameObject.SetActive(true);
			// The background is turned on before the widget expands.
			popup.Expand();
		}
	}

	#endregion
}
