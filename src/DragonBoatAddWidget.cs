/*
 * Build popup for one boat slot. UpdateView reads the Boat blueprint at boatIndex and shows either
 * coins owned against the coin price (when isEnableBuild) or the required level. MakeBtn is
 * enabled only if building is allowed, the coins are enough and the popup is expanded. Show adds a
 * backscreen that hides the popup when tapped, and Hide removes it again.
 */
using UnityEngine;

public class DragonBoatAddWidget : PopupBaseType1 {

	/// <summary>
	/// Chooses between the coin-price view and the required-level view.
	/// </summary>
	public bool isEnableBuild = false;
	public int boatIndex;

	protected override void Start() {
		base.Start();
		SetupViewTransform(transform.Find("Child"));
	}

	protected override void OnUpdateView()
	{
		UpdateView();
	}

	public override void Show(){
		base.Show();
		ManagerBase<WidgetManager>.Instance.ShowBackscreen(GetComponent<UIPanel>(),
			GOAction.New(gameObject).OnLive(()=>{Hide();}),
			true, false);
	}
	
	public override void Hide(){
		base.Hide();
		ManagerBase<WidgetManager>.Instance.HideBackscreen();
	}
	
	void UpdateView(){

		bool isEnough = false;

		QuavaRix.Blueprint.Boat boat = BlueprintStorage.Instance.Tables.Boat[boatIndex];

		viewTransform.Find("AddView/Title/Label").GetComponent<UILabel>().text = StringUtil.GetUIString("DragonBoat_Number", boatIndex.ToString());

		if(isEnableBuild)
		{
			viewTransform.Find("AddView/Coin/Enable").gameObject.SetActive(true);
			viewTransform.Find("AddView/Coin/Disable").gameObject.SetActive(false);

			int coin = ManagerBase<DataManager>.Instance.GetMyAvatar().Money.Coin;

			isEnough = coin >= boat.PriceCoin;

			string countMark = string.Format("{0}/{1}", coin, boat.PriceCoin);

			// For example, 300 coins against a price of 500 shows "300/500" with the 300
			// colour-tagged, and the make button stays disabled.
			if(!isEnough) countMark = string.Format("[FC321D]{0}[-]/{1}", coin, boat.PriceCoin);
			
			{
				UILabel count = viewTransform.Find("AddView/Coin/Enable/Qtys").GetComponent<UILabel>();
				count.effectColor = new Color (0.3019608f, 0f, 0.019607844f, 1f);
				count.text = countMark;
			}
		}
		else
		{
			viewTransform.Find("AddView/Coin/Enable").gameObject.SetActive(false);
			viewTransform.Find("AddView/Coin/Disable").gameObject.SetActive(true);
			
			int level = boat.Lv;
			viewTransform.Find("AddView/Coin/Disable/Qtys").GetComponent<UILabel>().text = StringUtil.GetLevel(level);
		}

		// isEnough stays false in the level view, so the button is never enabled there.
		viewTransform.Find("AddView/MakeBtn").GetComponent<TButtonEnabler>().enableButton = isEnableBuild && isEnough && IsExpanded();
	}

	/// <summary>
	/// Ignored until the popup is expanded; the popup is hidden even if the DragonBoat Widget is
	/// not found.
	/// </summary>
	public void OnClickExpandClose() {
		if(!IsExpanded())
			return;
		DragonBoatWidget widget = ManagerBase<WidgetManager>.Instance.GetWidget<DragonBoatWidget>("DragonBoat Widget");

		if(widget != null) {
			widget.BuildBoat(boatIndex);
		}
		
		Hide();
	}

	public void OnClickClose(){
		if(!IsExpanded())
			return;
		Hide();
	}
	/// <summary>
	/// The back action goes through the same expanded check as the close button.
	/// </summary>
	void OnNavigateBack() {
		OnClickClose();
	}
}
