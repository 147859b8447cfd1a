/*
 * Fills numbered slots with crystal sale items each time the view updates and records the crystal
 * balance at that moment. Buying starts a store purchase, or a direct server payment on other
 * markets, and shows the wait panel. OnUpdateState stops the panel once no purchase is in
 * progress. It treats any rise of the balance over the recorded one as the purchase arriving.
 * Closing runs cancelHandler only if no rise was seen, then drops both handlers.
 */
using System.Collections.Generic;
using UnityEngine;
using QuavaRix;
using QuavaRix.Blueprint;

/// <summary>
/// The crystal shop: one slot per crystal sale item of the avatar's payment list. ackHandler runs
/// once when bought crystals arrive while the shop is open; cancelHandler runs when the shop
/// closes without a purchase.
/// </summary>
public class DiamondShopWidget : PopupBaseType1
{
	public Transform slots;

	public TWaitPanel waitPanel;

	public Core.Action ackHandler;
	public Core.Action cancelHandler;

	private readonly Dictionary<int, SaleItem> crystalShopList = new Dictionary<int, SaleItem>();

	private int crystalOnOpen;
	private bool purchased;

	protected override void Start()
	{
		base.Start();
		SetupViewTransform(transform.Find("Child"));
	}

	protected override void OnUpdateView()
	{
		MyAvatarData myAvatar = ManagerBase<DataManager>.Instance.GetMyAvatar();
		// The baseline for purchase detection. It is reset along with purchased on every view
		// update, so after a refresh a new rise can be detected again.
		crystalOnOpen = myAvatar.Money.Crystal;
		purchased = false;

		viewTransform.Find("Money/Crystal/Label").GetComponent<UILabel>().text = myAvatar.Money.Crystal.ToNumberString();

		bool enabled = myAvatar.IsPaymentEnabled();
		viewTransform.Find("Off").gameObject.SetActive(!enabled);
		viewTransform.Find("Panel").gameObject.SetActive(enabled);
		if (!enabled)
		{
			return;
		}

		crystalShopList.Clear();
		int slotId = 0;
		foreach (SaleItem item in myAvatar.PaymentEventList)
		{
			if (item.Category != SaleItemCategory.Crystal)
			{
				continue;
			}
			// Slots are children named "0", "1" and so on. Once a name is missing, the remaining
			// crystal items are not shown.
			Transform target = slots.Find(slotId.ToString());
			if (target == null)
			{
				break;
			}
			crystalShopList.Add(slotId, item);

			Crystal blueprint = BlueprintStorage.Instance.Tables.Crystal[item.ID];
			MarketProductData payment = ManagerBase<DataManager>.Instance.GetStorePaymentInfo(item.Payment);
			target.gameObject.SetActive(true);
			// The icon follows slot position, not the item: slot 0 uses "Crystal01" and slot 2
			// uses "Crystal03".
			target.Find("ProductBG/Product").GetComponent<UITexture>().mainTexture = ResourceHelper.GetItemIconTextureByName(string.Format("Crystal{0:D2}", slotId + 1));
			target.Find("Name").GetComponent<UILabel>().text = StringUtil.GetUIString("Crystal") + " " + blueprint.CrystalQty.ToNumberString();
			target.Find("Button/Price").GetComponent<UILabel>().text = payment != null ? payment.Price : string.Empty;
			++slotId;
		}

		// Hides the slots past the last filled one, looking each up by its index as its name.
		for (int i = slotId; i < slots.childCount; i++)
		{
			slots.Find(i.ToString()).gameObject.SetActive(false);
		}
	}

	protected override void OnUpdateState()
	{
		if (waitPanel.IsPlaying() && !CylarixHubMain.Instance.InProgressIAP())
		{
			waitPanel.Stop();
		}

		int crystal = ManagerBase<DataManager>.Instance.GetMyAvatar().Money.Crystal;
		// Any rise counts: opened at 100 and now at 150, ackHandler runs once. After that,
		// purchased blocks repeats until the next view update.
		if (!purchased && crystal > crystalOnOpen)
		{
			purchased = true;
			viewTransform.Find("Money/Crystal/Label").GetComponent<UILabel>().text = crystal.ToNumberString();
			if (ackHandler != null)
			{
				ackHandler();
			}
		}
	}

	public void OnBuyDiamond(GameObject sender)
	{
		if (CylarixHubMain.Instance.InProgressIAP() || waitPanel.IsPlaying())
		{
			return;
		}
		if (!ManagerBase<DataManager>.Instance.GetMyAvatar().IsPaymentEnabled())
		{
			ManagerBase<WidgetManager>.Instance.Alert(GUIUtil.UIWorldToUIScreenPoint(sender.transform.position), AlertMessageType.Info, "alert_payment_disabled");
			return;
		}

		SaleItem item;
		int slotId;
		// The button's name is its slot id. A name that is not a number, or a slot left empty this
		// time, does nothing.
		if (!int.TryParse(sender.name, out slotId) || !crystalShopList.TryGetValue(slotId, out item))
		{
			return;
		}

		Payment payment = BlueprintStorage.Instance.Tables.Payment[item.Payment];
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
				// Begin and Finish bracket the server call so InProgressIAP stays true meanwhile.
				// This keeps the wait panel up and blocks further buys.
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

	public void OnClickClose()
	{
		if (waitPanel.IsPlaying())
		{
			return;
		}
		Hide();
		if (!purchased && cancelHandler != null)
		{
			cancelHandler();
		}
		// Handlers are dropped on every close, so whoever opens the shop next must set them again.
		ackHandler = null;
		cancelHandler = null;
	}

	private void OnNavigateBack()
	{
		OnClickClose();
	}
}
