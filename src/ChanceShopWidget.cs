/*
 * A popup for one chance-shop offer, chosen by chanceShopRef. It fills in the title, the
 * description, an image downloaded on demand and a buy button priced from the player's matching
 * payment event. A coroutine counts down to the avatar's expiry for the offer and closes the popup
 * when that time is near. OnClickPayment picks the same cost field the label shows. It then starts
 * a store purchase, collects through the server or sends a chance-shop buy, or it redirects the
 * player when the balance is too low. OnUpdateState hides iapWaitPanel once the hub no longer
 * reports a purchase in progress.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using QuavaRix;
using QuavaRix.Blueprint;

public class ChanceShopWidget : PopupBaseType1 {
	public int chanceShopRef;
	public TWaitPanel iapWaitPanel;

	protected override void Start() {
		base.Start();
		SetupViewTransform(transform.Find("Child"));
	}

	#region Refresh
	protected override void OnUpdateView() {
		// A missing table row closes the popup instead of drawing empty fields.
		var viewData = BlueprintStorage.Instance.Tables.ChanceShop[chanceShopRef];
		if(viewData == null) {
			OnClickClose();
			return;
		}

		var child = transform.Find("Child");
		child.Find("Title/Label").GetComponent<UILabel>().text = viewData.L10N().Title;
		child.Find("Title/Desc").GetComponent<UILabel>().text = viewData.L10N().Desc;

		if(!string.IsNullOrEmpty(viewData.L10N().ImageUrl)) {
			var picture = child.Find("Image").GetComponent<UITexture>();
			// The image is fetched only while no texture is set, so later refreshes don't download
			// it again. The wait panel stops in the callback even when the download returns null,
			// and the old texture is then left as it was.
			if(picture.mainTexture == null) {
				WaitingStart();
				GameManager.Tools.imageDownloader.Download(viewData.L10N().ImageUrl, GOAction<Texture2D>.New(picture.gameObject)
					.OnLive((tex) => {
						if(tex != null) {
							picture.mainTexture = tex;
						}
						WaitingEnd();
					}), true);
			}
		}
		
		// 구매
		var buyPrice = (string)null;
		var icon = (string)null;
		var myData = ManagerBase<DataManager>.Instance.GetMyAvatar();
		// The same Category and ID lookup is used in OnClickPayment, so the price shown and the
		// purchase path always come from the same event.
		var eventData = myData.PaymentEventList.Find(a => a.Category == SaleItemCategory.ChanceShop && a.ID == chanceShopRef);
		if(eventData != null) {
			// The first positive field wins, in the order Payment, coin, heart, crystal. For
			// example, Payment 0, CostCoin 500 and CostHeart 10 shows CostCoin's text with the
			// Coin icon. A real-money price gets no icon.
			if(eventData.Payment > 0) {
				buyPrice = ManagerBase<DataManager>.Instance.GetPriceString(eventData.Payment);
			}
			else if(eventData.CostCoin > 0) {
				buyPrice = eventData.CostCoin.ToNumberString();
				icon = "Coin";
			}
			else if(eventData.CostHeart > 0) {
				buyPrice = eventData.CostHeart.ToNumberString();
				icon = "Heart";
			}
			else if(eventData.CostCrystal > 0) {
				buyPrice = eventData.CostCrystal.ToNumberString();
				icon = "Crystal";
			}
		}
		// With no event, or with every cost at zero, buyPrice stays null and the icon is hidden.
		child.Find("Button/Label").GetComponent<UILabel>().text = buyPrice;
		child.Find("Button/Icon").gameObject.SetActive(!string.IsNullOrEmpty(icon));
		if(child.Find("Button/Icon").gameObject.activeSelf) {
			child.Find("Button/Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetItemIconTextureByName(icon);
		}

		// Stopping every coroutine first keeps only one countdown running when the view is
		// refreshed repeatedly.
		StopAllCoroutines();
		StartCoroutine(CheckEndTime());
	}

	public void ChangeState() {
		OnUpdateView();
	}

	protected override void OnUpdateState() {
		base.OnUpdateState();
		// This is polled on each state update, so the IAP wait panel stays up until the whole
		// purchase flow ends.
		if(iapWaitPanel.IsPlaying() &&
		   !CylarixHubMain.Instance.InProgressIAP()) {
			iapWaitPanel.Stop();
		}
	}

	public void OnClickClose() {
		// Closing works only while the popup is expanded, by switching the UI back to its basic
		// state.
		if(!IsExpanded())
			return;
		ManagerBase<UIManager>.Instance.ChangeToBasicState();
	}

	#region Button
	public void OnClickPayment() {
		var viewData = BlueprintStorage.Instance.Tables.ChanceShop[chanceShopRef];
		if(viewData == null) {
			OnClickClose();
		}

		var myData = ManagerBase<DataManager>.Instance.GetMyAvatar();
		var eventData = myData.PaymentEventList.Find(a => a.Category == SaleItemCategory.ChanceShop && a.ID == chanceShopRef);
		if(eventData != null) {
			if(eventData.Payment > 0) {
				if(!myData.IsPaymentEnabled()) {
					ManagerBase<WidgetManager>.Instance.Alert(Vector2.zero, AlertMessageType.Info, "alert_payment_disabled");
					return;
				}

				var payment = BlueprintStorage.Instance.Tables.Payment[eventData.Payment];
				if(payment != null) {
					// This stops a second purchase from starting while one is already in progress.
					if(CylarixHubMain.Instance.InProgressIAP()) {
						return;
					}
					iapWaitPanel.Play();
					if(GameConfig.Build.MarketType == MarketType.AppleAppStore) {
						CylarixHubMain.Instance.PurchaseProduct(payment.AppleProductCode, eventData.ID);
					}
					else if(GameConfig.Build.MarketType == MarketType.GooglePlayStore) {
						CylarixHubMain.Instance.PurchaseProduct(payment.GoogleProductCode, eventData.ID);
					}
					else {
						// Other markets collect through the server with an empty string. Begin and
						// Finish bracket the request, so InProgressIAP stays true until the
						// callback runs, whatever the result.
						CylarixHubMain.Instance.BeginIAPTransaction();
						var param = new PaymentInfo { PaymentRef = payment.ID };
						NetworkHelper.SendSaleItemPaymentCollect(eventData.ID, string.Empty, param, (result, logArgs) => {
							CylarixHubMain.Instance.FinishIAPTransaction();
						});
					}
				}
				else {
					DCon.LogError("payment is null : " + eventData.Payment);
				}
			}
			else if(eventData.CostCoin > 0) {
				// A balance equal to the cost is enough. Short on coin opens the coin shop, short
				// on heart only alerts, and short on crystal opens the diamond shop.
				if(ManagerBase<DataManager>.Instance.GetMyAvatar().Money.Coin < eventData.CostCoin) {
					ManagerBase<UIManager>.Instance.ShowCoinShopWidget();
				}
				else {
					NetworkHelper.SendChanceShopBuy(eventData.ID);
				}
			}
			else if(eventData.CostHeart > 0) {
				if(ManagerBase<DataManager>.Instance.GetMyAvatar().Money.Heart < eventData.CostHeart) {
					ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Prohibition, "Alert_NotEnoughHeart");
				}
				else {
					NetworkHelper.SendChanceShopBuy(eventData.ID);
				}
			}
			else if(eventData.CostCrystal > 0) {
				if(ManagerBase<DataManager>.Instance.GetMyAvatar().Money.Crystal < eventData.CostCrystal) {
					ManagerBase<UIManager>.Instance.ShowDiamondShopWidget();
				}
				else {
					NetworkHelper.SendChanceShopBuy(eventData.ID);
				}
			}
		}
	}
	#endregion

	/// <summary>
	/// This panel is found by path on each call, and only the image download uses it.
	/// </summary>
	private void WaitingStart() {
		transform.Find("Child/WaitPanel").GetComponent<TWaitPanel>().Play();
	}

	private void WaitingEnd() {
		transform.Find("Child/WaitPanel").GetComponent<TWaitPanel>().Stop();
	}
	#endregion

	#region Event
	/// <summary>
	/// The avatar event is read once. With none, the popup closes at once. DateTime.MinValue means
	/// no expiry, so the loop ends and the popup stays open. Otherwise the label updates every
	/// second, and the popup closes once 2 seconds or fewer remain. For example, 00:00:03 left
	/// shows, and the next tick at about 2 seconds closes it.
	/// </summary>
	private IEnumerator CheckEndTime() {
		var avatarChanceShopList = ManagerBase<DataManager>.Instance.GetMyAvatar().AvatarChanceShopList;
		var avatarEvent = avatarChanceShopList?.Find(a => a.SaleItemRef == chanceShopRef);
		var view = transform.Find("Child");
		while(avatarEvent != null) {
			if(avatarEvent.ExpireAt == DateTime.MinValue) {
				yield break;
			}
			view.Find("Time/Time").GetComponent<UILabel>().text = 
				StringUtil.GetColonTimeSpanString(avatarEvent.ExpireAt - ManagerBase<NetworkManager>.Instance.Now);

			var spanTime = avatarEvent.ExpireAt - ManagerBase<NetworkManager>.Instance.Now;
			if(spanTime.TotalSeconds <= 2) {
				OnClickClose();
				yield break;
			}
			yield return new WaitForSeconds(1f);
		}
		OnClickClose();
	}

	#region Input
	/// <summary>
	/// Back navigation behaves exactly like the close button.
	/// </summary>
	private void OnNavigateBack() {
		OnClickClose();
	}
	#endregion
	#endregion
}
