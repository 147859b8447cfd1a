/*
 * A popup that lists coin packs for purchase and starts the store or server payment for the one
 * tapped. OnUpdateView shows the coin and crystal balances. When payments are enabled, it fills
 * numbered slot objects from the avatar's Coin-category payment events and records which SaleItem
 * each slot id holds in coinShopList. OnBuyDiamond reads that map to pick the product, then
 * dispatches by the build's market type. waitPanel plays from the purchase request until
 * OnUpdateState sees no IAP in progress; meanwhile further buys, closing and back navigation are
 * ignored.
 */
using System;
using System.Collections.Generic;
using Core;
using UnityEngine;
using QuavaRix;
using QuavaRix.Blueprint;
using System.Timers;

public class CoinShopWidget : PopupBaseType1
{
	public Transform slots;

	public TWaitPanel waitPanel;

	private static Core.Action<SaleItemPaymentResult, EventLogArgs> onCoinPayResult;

	// 유료재화 리스트
	private Dictionary<int, SaleItem> coinShopList = new Dictionary<int, SaleItem>();

	protected override void Start()
	{
		base.Start();

		SetupViewTransform(transform.Find("Child"));

		MainHUDWidget mainHUD = ManagerBase<WidgetManager>.Instance.GetWidget<MainHUDWidget>("Main HUD Widget");
		if (mainHUD != null)
		{
			mainHUD.HideSocialMenu();
		}
	}

    protected override void OnUpdateView()
	{
		MyAvatarData myAvatar = ManagerBase<DataManager>.Instance.GetMyAvatar();

		transform.Find("Child/Money/Coin/Label").GetComponent<UILabel>().text = myAvatar.Money.Coin.ToNumberString();
		transform.Find("Child/Money/Crystal/Label").GetComponent<UILabel>().text = myAvatar.Money.Crystal.ToNumberString();

		if (!ManagerBase<DataManager>.Instance.GetMyAvatar().IsPaymentEnabled())
		{
			viewTransform.Find("Off").gameObject.SetActive(true);
			viewTransform.Find("Panel").gameObject.SetActive(false);
		}
		else
		{
			viewTransform.Find("Off").gameObject.SetActive(false);
			viewTransform.Find("Panel").gameObject.SetActive(true);

			// The map is rebuilt on every view update. Its keys are slot ids in the order items
			// were listed.
			coinShopList.Clear();
			int slotId = 0;
			foreach (var item in ManagerBase<DataManager>.Instance.GetMyAvatar().PaymentEventList)
			{
				if (item.Category == SaleItemCategory.Coin)
				{
					Coin blueprint = BlueprintStorage.Instance.Tables.Coin[item.ID];
					
					int packNo = blueprint.CoinPack;
					// Items with pack number 0 are skipped without using up a slot id.
					if (packNo == 0)
					{
						continue;
					}

					MarketProductData payment = ManagerBase<DataManager>.Instance.GetStorePaymentInfo(item.Payment);
					int coinValue = CalcCoin(packNo);
					// The item is recorded before the slot lookup, so an item with no matching
					// slot object still takes an id but is not shown.
					coinShopList.Add(slotId, item);

					Transform target = slots.Find(slotId.ToString());

					if (target == null)
					{
						++slotId;
						continue;
					}

					target.gameObject.SetActive(true);
					// The icon name comes from the one-based slot number padded to two digits:
					// slot 0 gives "Coin01" and slot 9 gives "Coin10".
					target.Find("ProductBG/Product").GetComponent<UITexture>().mainTexture = ResourceHelper.GetItemIconTextureByName(string.Format("Coin{0:D2}", slotId + 1));
					target.Find("Name").GetComponent<UILabel>().text = StringUtil.GetUIString("Coin")
						+ " " + coinValue.ToNumberString();
					// The price text is empty when the store has no info for this payment.
					target.Find("Button/Price").GetComponent<UILabel>().text = payment != null ? payment.Price : string.Empty;

					++slotId;
				}
			}

			// Slots past the last filled id are hidden, so entries from an earlier, longer list do
			// not remain visible.
			for (int i = slotId; i < slots.childCount; i++)
			{
				Transform target = slots.Find(i.ToString());
				target.gameObject.SetActive(false);
			}
		}
	}

	protected override void OnUpdateState()
	{
		// Stops the wait panel once the hub reports no IAP in progress. This covers both the store
		// purchase and the server-only path.
		if (waitPanel.IsPlaying() && !CylarixHubMain.Instance.InProgressIAP())
		{
			waitPanel.Stop();
		}
	}

	public void OnBuyDiamond(GameObject sender)
	{
		if (CylarixHubMain.Instance.InProgressIAP())
		{
			return;
		}
		if (waitPanel.IsPlaying())
		{
			return;
		}

		if (!ManagerBase<DataManager>.Instance.GetMyAvatar().IsPaymentEnabled())
		{
			ManagerBase<WidgetManager>.Instance.Alert(((Vector3)GUIUtil.UIWorldToUIScreenPoint(sender.transform.position)),
													AlertMessageType.Info, "alert_payment_disabled");
			return;
		}

		int slotId = 0;
		// The tapped object's name is its slot id; names that are not numbers do nothing.
		if (int.TryParse(sender.name, out slotId))
		{
			SaleItem item = coinShopList[slotId];
			if (item == null)
			{
				return;
			}

			Payment payment = BlueprintStorage.Instance.Tables.Payment[item.Payment];

			// Played before the purchase starts, so repeat taps and closing are ignored until
			// OnUpdateState stops it.
			waitPanel.Play();

			switch (GameConfig.Build.MarketType)
			{
				case MarketType.AppleAppStore:
					CylarixHubMain.Instance.PurchaseProduct(payment.AppleProductCode, item.ID);
					break;
				case MarketType.GooglePlayStore:
					CylarixHubMain.Instance.PurchaseProduct(payment.GoogleProductCode, item.ID);
					break;
				default:
					// Markets other than the two app stores go straight to the server with only
					// the payment ref and an empty string argument. The transaction is finished in
					// the callback, which lets OnUpdateState stop the wait panel.
					CylarixHubMain.Instance.BeginIAPTransaction();
					PaymentInfo paymentInfo = new PaymentInfo();
					paymentInfo.PaymentRef = payment.ID;
					NetworkHelper.SendSaleItemPaymentCollect(item.ID, string.Empty, paymentInfo, (result, logArgs) =>
					{
						CylarixHubMain.Instance.FinishIAPTransaction();
					}, false);
					break;
			}
		}
	}

	/// <summary>
	/// Reads the CoinPack row for the avatar's current level and takes the column named by
	/// coinPackNo. For example, level 10 with pack 3 gives CoinPack[10].CoinPack3. Pack numbers
	/// outside 1 to 12 give 0.
	/// </summary>
	private int CalcCoin(int coinPackNo)
	{
		int level = ManagerBase<DataManager>.Instance.GetMyAvatar().Level;
		int coinValue = 0;
		switch (coinPackNo)
		{
			case 1:
				coinValue = BlueprintStorage.Instance.Tables.CoinPack[level].CoinPack1;
				break;
			case 2:
				coinValue = BlueprintStorage.Instance.Tables.CoinPack[level].CoinPack2;
				break;
			case 3:
				coinValue = BlueprintStorage.Instance.Tables.CoinPack[level].CoinPack3;
				break;
			case 4:
				coinValue = BlueprintStorage.Instance.Tables.CoinPack[level].CoinPack4;
				break;
			case 5:
				coinValue = BlueprintStorage.Instance.Tables.CoinPack[level].CoinPack5;
				break;
			case 6:
				coinValue = BlueprintStorage.Instance.Tables.CoinPack[level].CoinPack6;
				break;
			case 7:
				coinValue = BlueprintStorage.Instance.Tables.CoinPack[level].CoinPack7;
				break;
			case 8:
				coinValue = BlueprintStorage.Instance.Tables.CoinPack[level].CoinPack8;
				break;
			case 9:
				coinValue = BlueprintStorage.Instance.Tables.CoinPack[level].CoinPack9;
				break;
			case 10:
				coinValue = BlueprintStorage.Instance.Tables.CoinPack[level].CoinPack10;
				break;
			case 11:
				coinValue = BlueprintStorage.Instance.Tables.CoinPack[level].CoinPack11;
				break;
			case 12:
				coinValue = BlueprintStorage.Instance.Tables.CoinPack[level].CoinPack12;
				break;
		}

		return coinValue;
	}

	public void OnClickClose()
	{
		if (waitPanel.IsPlaying())
		{
			return;
		}
        Hide();
		// The BG object is switched off separately after Hide.
		transform.Find("BG").gameObject.SetActive(false);
	}

	private void OnNavigateBack()
	{
		if (waitPanel.IsPlaying())
		{
			Debug.Log("WaitPanel Play");
			return;
		}
		else
			OnClickClose();
	}
}
