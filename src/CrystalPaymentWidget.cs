/*
 * Prices a shortfall of coins and materials in crystals and buys it. Callers set text,
 * skipBuyMaterial and overrideCrystalCost, then call SetNeedGoods. SetNeedGoods compares the needs
 * with the avatar's coin balance, silo and barn, adds a slot for each shortfall, and totals the
 * crystal cost. OnOkClick opens the diamond shop when the avatar has too few crystals. Otherwise
 * it hides the popup and either runs okHandler directly or sends up to three purchase requests.
 */
using UnityEngine;
using System.Collections.Generic;

using QuavaRix;
using QuavaRix.Blueprint;

public class CrystalPaymentWidget : PopupBaseType1
{
	public  UILabel				msgText;
	public  UILabel				crystalCountText;
	public  UIGrid				grid;
	public  GameObject			slotPrefab;
	private Transform			crystalButton;
	private int					lackCoin;
	private int					crystalLackCoin;
	private int					crystalLackBarn;
	private int					crystalLackSilo;
	private int					totalCrystalsToPay;
	private List<MaterialItem>	lackItem = new List<MaterialItem>();
	private List<MaterialItem>	lackSeed = new List<MaterialItem>();
	public string				text;
	public bool					skipBuyMaterial;
	/// <summary>
	/// A nonzero value replaces the computed total shown and checked, while the per-storage
	/// subtotals are still sent with the requests.
	/// </summary>
	public int					overrideCrystalCost;
	
	public GOAction				okHandler;
	public GOAction				cancelHandler;

	protected override void Start()
	{
		base.Start();

		// Setup Slide View
		SetupViewTransform(transform.Find("Child"));
		
		crystalButton = viewTransform.Find("Count");
	}
	
	protected override void OnUpdateView()
	{
		Setup();
	}
	
	private void Setup()
	{
		msgText.text = text;
		
		GOHelper.GetComponent<TDoubleClickButton>(crystalButton.gameObject);
	}
	
	public void SetNeedGoods(List<MaterialItem> needItems, int needCoin)
	{
		StorageStuffData barn = ManagerBase<DataManager>.Instance.GetMyAvatar().StuffStorage;
		StorageStuffData silo = ManagerBase<DataManager>.Instance.GetMyAvatar().SeedStorage;
		AvatarMoneyData money = ManagerBase<DataManager>.Instance.GetMyAvatar().Money;
		int level = ManagerBase<DataManager>.Instance.GetMyAvatar().Level;
		
		// The shortfall is clamped at zero; for example, with 300 coins and 500 needed, lackCoin
		// is 200, and with 600 coins it is 0.
		lackCoin = needCoin - money.Coin < 0 ? 0 : needCoin - money.Coin;
		if (lackCoin > 0)
		{
			AddItemSlot(TItemType.Coin, 0, "Coin", "[FC321D]" + money.Coin.ToNumberString() + "[-]/" + needCoin.ToNumberString());
		}
		
		if(needItems != null) {
			foreach (MaterialItem need in needItems)
			{
				Stuff stuff = BlueprintStorage.Instance.Tables.Stuff[need.ItemRef];
				int have = 0;
				// Silo-type stuff is counted from seed storage, and everything else from the barn.
				if (stuff.Type == StuffType.Silo)
				{
					have = silo.FindItemByRefID(need.ItemRef);
				}
				else
				{
					have = barn.FindItemByRefID(need.ItemRef);
				}
				
				// For example, a need of 5 with 2 in storage gives a lack of 3, which is stored as
				// a short.
				int lack = need.Count - have;
				if (lack <= 0)
				{
					continue;
				}
				
				if (stuff.Type == StuffType.Silo)
				{
					lackSeed.Add(new MaterialItem()
					{
						ItemRef = need.ItemRef,
						Count = (short)lack,
					});
					crystalLackSilo += DataHelper.CalcCrystalOnItemPrice(need.ItemRef, lack);
				}
				else
				{
					lackItem.Add(new MaterialItem()
					{
						ItemRef = need.ItemRef,
						Count = (short)lack,
					});
					crystalLackBarn += DataHelper.CalcCrystalOnItemPrice(need.ItemRef, lack);
				}
				
				AddItemSlot(TItemType.Stuff, stuff.ID, stuff.Name,
				            "[FC321D]" + have + "[-]/" + need.Count);
			}
		}
		grid.Reposition();
		
		if (overrideCrystalCost == 0)
		{
			// The coin shortfall is converted at the CoinPerCrystal rate of the CoinPack row for
			// the avatar's level.
			int CoinPerCrystal = BlueprintStorage.Instance.Tables.CoinPack[level].CoinPerCrystal;
			crystalLackCoin = QuavaRix.ExchangeCalc.CoinToCrystal(lackCoin, CoinPerCrystal);
			totalCrystalsToPay = crystalLackCoin + crystalLackBarn + crystalLackSilo;
		}
		else
		{
			totalCrystalsToPay = overrideCrystalCost;
		}
		crystalCountText.text = totalCrystalsToPay.ToNumberString();
	}
	
	private void AddItemSlot(TItemType itemType, int itemRef, string iconName, string value)
	{
		GameObject item = NGUITools.AddChild(grid.gameObject, slotPrefab);
		Texture icon = ResourceHelper.GetItemIconTextureByName(iconName);
		item.transform.Find("Icon").GetComponent<UITexture>().mainTexture = icon;
		item.transform.Find("Value").GetComponent<UILabel>().effectColor = new Color32(0x4D, 0x00, 0x05, 0xFF);
		item.transform.Find("Value").GetComponent<UILabel>().text = value;		
		item.GetComponent<TItemTooltip>().SetItem(itemType, itemRef);
	}
	
	public void OnCancelClick()
	{
		if (!IsExpanded())
		{
			return;
		}

		ManagerBase<WidgetManager>.Instance.HideWidget("CrystalPayment Widget");
		if (cancelHandler != null)
		{
			cancelHandler.Do();
			// Clearing the handler makes it run at most once, including when the diamond shop's
			// cancel calls back into this method.
			cancelHandler = null;
		}
	}
	
	private void OnNavigateBack()
	{
		OnCancelClick();
	}

	public void OnOkClick()
	{		
		if (!IsExpanded())
		{
			return;
		}

		// A balance equal to the total is enough to pay.
		if(totalCrystalsToPay > ManagerBase<DataManager>.Instance.GetMyAvatar().Money.Crystal) {
			ShowDiamondShop();
		}
		else
		{
			ManagerBase<WidgetManager>.Instance.HideWidget("CrystalPayment Widget");
			
			if (skipBuyMaterial)
			{
				if (okHandler != null)
				{
					okHandler.Do();
				}
			}
			else
			{
				// Up to three buy requests are sent; only the last request sent runs okHandler.
				if (lackItem.Count != 0)
				{
					// Each request is sent without waiting for the previous reply, and its second
					// GOAction opens the diamond shop.
					NetworkHelper.SendBarnMaterialItemBuy(lackItem, crystalLackBarn, GOAction.New().OnAlways(() => {
						if (lackSeed.Count == 0 && lackCoin <= 0 && okHandler != null)
						{
							okHandler.Do();
						}
					}), GOAction.New().OnAlways(() => {
						ShowDiamondShop();
					}));
				}				
				
				if (lackSeed.Count != 0)
				{
					NetworkHelper.SendSiloMaterialItemBuy(lackSeed, crystalLackSilo, GOAction.New().OnAlways(() => {
						if (lackCoin <= 0 && okHandler != null)
						{
							okHandler.Do();
						}
					}), GOAction.New().OnAlways(() => {
						ShowDiamondShop();
					}));
				}
				
				if (lackCoin > 0)
				{
					NetworkHelper.SendCoinBuy(lackCoin, crystalLackCoin, okHandler, GOAction.New().OnAlways(() => {
						ShowDiamondShop();
					}));
				}
			}
		}
	}
	
	private void ShowDiamondShop()
	{
		DiamondShopWidget shopWidget = ManagerBase<UIManager>.Instance.ShowDiamondShopWidget() as DiamondShopWidget;
		if (shopWidget != null)
		{
			shopWidget.ackHandler = () => {
			};
			// Cancelling the shop also cancels this popup.
			shopWidget.cancelHandler = () => {
				OnCancelClick();
			};
			
			UIPanel panel = GetComponent<UIPanel>();
			UIPanel shopPanel = shopWidget.GetComponent<UIPanel>();
			if (panel != null && shopPanel != null)
			{
				// Every shop panel is shifted so the shop root sits 50 above this popup while
				// keeping relative order. For example, this popup at depth 10 and the shop at 5
				// give a delta of 55.
				int deltaDepth = panel.depth + 50 - shopPanel.depth;
				UIPanel[] panels = shopWidget.GetComponentsInChildren<UIPanel>();
				foreach (UIPanel uiPanel in panels)
				{
					uiPanel.depth += deltaDepth;
				}
			}
		}
	}
}
