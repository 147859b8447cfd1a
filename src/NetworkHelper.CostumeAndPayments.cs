/*
 * Sends the avatar's outfit, cloth storage, package, shop purchase, billing and fishing-contest
 * requests to the server with SendToTS, and registers an Ack callback for each reply. Every
 * callback branches on the reply's Result. On success it pushes JobHelper jobs that apply the
 * change lists the server returned, and only then pushes jobs for event logging, UI refresh or a
 * caller-supplied continuation. On failure it usually pushes a warning job built from the Result
 * name and the reply. No state is kept between calls. Each method captures its arguments in
 * closures that run when the reply arrives.
 */
using System;
using Core;
using QuavaRix;
using QuavaRix.Blueprint;
using UnityEngine;

public static partial class NetworkHelper
{
	/// <summary>
	/// Sends gender plus the face, skin colour, hair and hair colour refs. On success it applies
	/// the outfit, money and money-achievement changes from the reply, then retakes the avatar
	/// picture and logs the replacement with the money change list.
	/// </summary>
	public static void SendOutfitOriginReplaceCrystal(Gender gender, int faceRef, int skinColorRef, int hairRef, int hairColorRef)
	{
		// The returned context is kept in a local before the typed Ack is attached; the other
		// methods chain Ack directly, which attaches it the same way.
		NetJobContext netJobContext = ManagerBase<NetworkManager>.Instance.SendToTS(new OutfitOriginReplaceReq2
		{
			Gender = gender,
			FaceRef = faceRef,
			HairColorRef = hairColorRef,
			HairRef = hairRef,
			SkinColorRef = skinColorRef
		});
		netJobContext.Ack<OutfitOriginReplaceAck2>(delegate(OutfitOriginReplaceAck2 _, NetJobContext context)
		{
			if (_.Result == OutfitOriginReplaceResult.Success)
			{
				// The change list is PushIf's condition. Arguments are evaluated before the call,
				// so Jobs.ApplyAvatarOutfit builds its job even when the list is absent; only the
				// push depends on the list.
				JobHelper.PushIf(_.OutfitChangeList, Jobs.ApplyAvatarOutfit(_.OutfitChangeList));
				JobHelper.PushIf(_.MoneyChangeList, Jobs.ApplyAvatarMoneyChange(_.MoneyChangeList));
				JobHelper.PushIf(_.MoneyAchieveEventChangeList, Jobs.ApplyMoneyAchieveEventChanges(_.MoneyAchieveEventChangeList));
				// The picture and the log share one job, pushed after the apply jobs, so the
				// picture is requested only after the outfit job is queued.
				JobHelper.Push(delegate
				{
					ManagerBase<UIManager>.Instance.TakeMyAvatarPicture();
					ManagerBase<EventLogManager>.Instance.OnOutfitOriginReplace(_.MoneyChangeList);
				});
			}
			else
			{
				// On failure the Result's enum name is the message text, and the whole reply goes
				// along with it.
				JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
			}
		});
	}

	/// <summary>
	/// Adds one equipment ref to the outfit. equipHandler is pushed only on success, after the
	/// outfit change job, so the caller's follow-up never runs after a rejected request.
	/// </summary>
	public static void SendOutfitAdd(int equipmentRef, GOAction equipHandler)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new OutfitAddReq
		{
			EquipmentRef = equipmentRef
		}).Ack(delegate(object payload, NetJobContext context)
		{
			// The untyped payload is read as OutfitAddAck with an 'as' cast before Result is
			// checked.
			OutfitAddAck outfitAddAck = payload as OutfitAddAck;
			if (outfitAddAck.Result == OutfitResult.Success)
			{
				JobHelper.PushIf(outfitAddAck.OutfitChangeList, Jobs.ApplyAvatarOutfit(outfitAddAck.OutfitChangeList));
				JobHelper.Push(equipHandler);
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(outfitAddAck.Result.ToString(), outfitAddAck));
			}
		});
	}

	/// <summary>
	/// Removes whatever is worn in the given socket. Like SendOutfitAdd, unequipHandler is pushed
	/// only on success and after the outfit change job.
	/// </summary>
	public static void SendOutfitRemove(Socket socket, GOAction unequipHandler)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new OutfitRemoveReq
		{
			Socket = socket
		}).Ack(delegate(object payload, NetJobContext context)
		{
			OutfitRemoveAck outfitRemoveAck = payload as OutfitRemoveAck;
			if (outfitRemoveAck.Result == OutfitRemoveResult.Success)
			{
				JobHelper.PushIf(outfitRemoveAck.OutfitChangeList, Jobs.ApplyAvatarOutfit(outfitRemoveAck.OutfitChangeList));
				JobHelper.Push(unequipHandler);
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(outfitRemoveAck.Result.ToString(), outfitRemoveAck));
			}
		});
	}

	/// <summary>
	/// Buys or applies face, skin colour, hair and hair colour together. Success applies the
	/// outfit, newly bought beauty items, money and money-achievement changes, then pushes the
	/// avatar picture and the log as two separate jobs.
	/// </summary>
	public static void SendOutfitBeautyReplace(int faceRefId, int skinColorRefID, int hairRefId, int hairColorRefID)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new OutfitBeautyReplaceReq
		{
			SkinColorRef = skinColorRefID,
			FaceRef = faceRefId,
			HairColorRef = hairColorRefID,
			HairRef = hairRefId
		}).Ack<OutfitBeautyReplaceAck>(delegate(OutfitBeautyReplaceAck _, NetJobContext context)
		{
			if (_.Result == OutfitBeautyReplaceResult.Success)
			{
				JobHelper.PushIf(_.OutfitChangeList, Jobs.ApplyAvatarOutfit(_.OutfitChangeList));
				// NewBoughtList is applied apart from the outfit list, so bought-item state and
				// worn appearance are updated by different jobs.
				JobHelper.PushIf(_.NewBoughtList, Jobs.ApplyBeautyBougthChange(_.NewBoughtList));
				JobHelper.PushIf(_.MoneyChangeList, Jobs.ApplyAvatarMoneyChange(_.MoneyChangeList));
				JobHelper.PushIf(_.MoneyAchieveEventChangeList, Jobs.ApplyMoneyAchieveEventChanges(_.MoneyAchieveEventChangeList));
				JobHelper.Push(delegate
				{
					ManagerBase<UIManager>.Instance.TakeMyAvatarPicture();
				});
				JobHelper.Push(delegate
				{
					// The logged refs are the method's own parameters captured by the closure, not
					// values read back from the reply; only the money changes come from the
					// server.
					ManagerBase<EventLogManager>.Instance.OnOutfitBeautyReplace(hairRefId, hairColorRefID, faceRefId, skinColorRefID, _.MoneyChangeList);
				});
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
			}
		});
	}

	/// <summary>
	/// Puts an equipment ref into the cloth cabinet. The reply can change both the cabinet and the
	/// cloth bag, so each list is applied when present before equipHandler is pushed.
	/// </summary>
	public static void SendClothCabinetAddItem(int equipmentRef, GOAction equipHandler)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new ClothCabinetItemAddReq
		{
			EquipmentRef = equipmentRef
		}).Ack(delegate(ClothCabinetItemAddAck a, NetJobContext context)
		{
			if (a.Result == ClothCabinetItemAddResult.Success)
			{
				JobHelper.PushIf(a.ClothCabinetChangeList, Jobs.ApplyClothCabinetItems(a.ClothCabinetChangeList));
				JobHelper.PushIf(a.ClothBagChangeList, Jobs.ApplyClothBagItems(a.ClothBagChangeList));
				JobHelper.Push(equipHandler);
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	public static void SendClothBagAddItem(int equipmentRef, GOAction equipHandler)
	{
		// Sends a cabinet item remove request for the ref. Its success path mirrors
		// SendClothCabinetAddItem: cabinet and bag lists are applied, then equipHandler is pushed.
		ManagerBase<NetworkManager>.Instance.SendToTS(new ClothCabinetItemRemoveReq
		{
			EquipmentRef = equipmentRef
		}).Ack(delegate(ClothCabinetItemRemoveAck a, NetJobContext context)
		{
			if (a.Result == ClothCabinetItemRemoveResult.Success)
			{
				JobHelper.PushIf(a.ClothCabinetChangeList, Jobs.ApplyClothCabinetItems(a.ClothCabinetChangeList));
				JobHelper.PushIf(a.ClothBagChangeList, Jobs.ApplyClothBagItems(a.ClothBagChangeList));
				JobHelper.Push(equipHandler);
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	/// <summary>
	/// Collects a cloth collection reward. The money reward is acquired, the collection state is
	/// updated, the collect is logged, and equipHandler is pushed last, all only on success.
	/// </summary>
	public static void SendClothCollectionReward(int collectionRefID, GOAction equipHandler)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new ClothCollectionRewardCollectReq
		{
			CollectionRef = collectionRefID
		}).Ack(delegate(ClothCollectionRewardCollectAck a, NetJobContext context)
		{
			if (a.Result == ClothCollectionRewardCollectResult.Success)
			{
				// One AssetArgs instance is captured both by the acquire job and by the log
				// closure, so the log reports the same money changes that were acquired.
				// Acquisition starts at Vector2.zero.
				AssetArgs assetArgs = AssetArgs.New().Set(a.MoneyChangeList);
				JobHelper.PushIf(a.MoneyChangeList, Jobs.AcquireAssets(Vector2.zero, assetArgs));
				JobHelper.PushIf(a.ClothCollectionChangeList, Jobs.ApplyClothCollectionChange(a.ClothCollectionChangeList));
				JobHelper.Push(delegate
				{
					ManagerBase<EventLogManager>.Instance.OnClothCollectionRewardCollect(collectionRefID, assetArgs);
				});
				JobHelper.Push(equipHandler);
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	/// <summary>
	/// Sends a package holding text and itemCount of item refID at grid position pos. Success
	/// applies the package list, the silo, barn and ticket changes, refreshes the HUD's droppable
	/// buttons and logs the send.
	/// </summary>
	public static void SendPackageAdd(string text, int refID, short itemCount, GrPos pos)
	{
		// The resident ID is read when the request is sent, not when the reply arrives, and is
		// captured for the log job.
		long residentID = ManagerBase<DataManager>.Instance.GetResident().ID;
		ManagerBase<NetworkManager>.Instance.SendToTS(new PackageAddReq
		{
			Text = text,
			ItemRef = refID,
			ItemCount = itemCount,
			Pos = pos
		}).Ack(delegate(PackageAddAck _, NetJobContext context)
		{
			if (_.Result == PackageAddResult.Success)
			{
				JobHelper.PushIf(_.PackageChangeList, Jobs.ApplyPackageChange(_.PackageChangeList));
				AssetArgs assetArgs = AssetArgs.New().Set(_.SiloChangeList).Set(_.BarnChangeList)
					.Set(_.TicketChangeList);
				// ApplyAssets is pushed without an IsEmpty check, so it is queued even when the
				// reply has no silo, barn or ticket changes.
				JobHelper.Push(Jobs.ApplyAssets(assetArgs));
				JobHelper.Push(delegate
				{
					// The HUD may be absent. The refresh runs only if the widget is found, and
					// then uses the player character's current grid.
					MainHUDWidget widget = ManagerBase<WidgetManager>.Instance.GetWidget<MainHUDWidget>("Main HUD Widget");
					if (widget != null)
					{
						Grid currentGrid = ManagerBase<AvatarManager>.Instance.GetPlayerCharacter().currentGrid;
						widget.GetLSideMenu().UpdateDroppableButtons(currentGrid);
					}
				});
				JobHelper.Push(delegate
				{
					// The log gets the resident ID and text captured at send time, plus the
					// server's package list and the assets applied above.
					ManagerBase<EventLogManager>.Instance.OnPackageAdd(residentID, _.PackageChangeList, text, assetArgs);
				});
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
			}
		});
	}

	/// <summary>
	/// Marks a package as read. The package list is applied, and the package widget opens in read
	/// mode only when the reply carries PackageDetail.
	/// </summary>
	public static void SendPackageRead(int packageNo)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new PackageReadReq
		{
			PackageNo = packageNo
		}).Ack(delegate(PackageReadAck _, NetJobContext context)
		{
			if (_.Result == PackageReadResult.Success)
			{
				JobHelper.PushIf(_.PackageChangeList, Jobs.ApplyPackageChange(_.PackageChangeList));
				JobHelper.PushIf(_.PackageDetail, delegate
				{
					// The widget callback passes the requested packageNo with the server's detail,
					// so the view shows that package's contents.
					ManagerBase<UIManager>.Instance.ChangeToGUIView<PackageWidget>("Package Widget", GUIViewOption.Default, delegate(PackageWidget packageWidget)
					{
						packageWidget.SetReadMode(packageNo, _.PackageDetail);
					});
				});
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
			}
		});
	}

	/// <summary>
	/// Deletes a package. nextFun is pushed after either branch, so the caller continues whether or
	/// not the removal succeeded.
	/// </summary>
	public static void SendPackageRemove(int packageNo, Core.Action nextFun)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new PackageRemoveReq
		{
			PackageNo = packageNo
		}).Ack(delegate(PackageRemoveAck a, NetJobContext context)
		{
			if (a.Result == PackageRemoveResult.Success)
			{
				JobHelper.PushIf(a.PackageChangeList, Jobs.ApplyPackageChange(a.PackageChangeList));
				JobHelper.Push(delegate
				{
					ManagerBase<EventLogManager>.Instance.OnPackageRemove(packageNo);
				});
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
			// Pushed after the success jobs or the warning, so the continuation is queued behind
			// them.
			JobHelper.Push(nextFun);
		});
	}

	/// <summary>
	/// Collects a package's items into storage. The silo and barn changes are applied with
	/// storageFxID as the effect source for both, then the collect is logged with the sender.
	/// </summary>
	public static void SendPackageCollect(int packageNo, long senderID, long storageFxID, GOAction nextFun)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new PackageItemCollectReq
		{
			PackageNo = packageNo
		}).Ack(delegate(PackageItemCollectAck a, NetJobContext context)
		{
			if (a.Result == PackageItemCollectResult.Success)
			{
				JobHelper.PushIf(a.PackageChangeList, Jobs.ApplyPackageChange(a.PackageChangeList));
				AssetArgs assetArgs = AssetArgs.New().Set(a.SiloChangeList).Set(a.BarnChangeList)
					.SetSiloFxID(storageFxID)
					.SetBarnFxID(storageFxID);
				JobHelper.Push(Jobs.ApplyAssets(assetArgs));
				JobHelper.Push(delegate
				{
					ManagerBase<EventLogManager>.Instance.OnPackageCollect(senderID, packageNo, assetArgs);
				});
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
			// nextFun runs for every Result, as in SendPackageRemove. It is wrapped in a job that
			// calls Do, and pushed only when nextFun is given.
			JobHelper.PushIf(nextFun, delegate
			{
				nextFun.Do();
			});
		});
	}

	/// <summary>
	/// Confirms a store payment for a sale item with the server, always with FakePayment false.
	/// Success grants every returned asset and event change. DuplicatedOrderId only records the
	/// reply. Other results are logged and shown except during a retry. ackHandler gets the Result
	/// in every case.
	/// </summary>
	public static void SendSaleItemPaymentCollect(int SaleItemRef, string productID, PaymentInfo paymentInfo, Core.Action<SaleItemPaymentResult, EventLogArgs> ackHandler, bool retry = false)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new SaleItemPaymentCollectReq
		{
			SaleItemRef = SaleItemRef,
			PaymentInfo = paymentInfo,
			FakePayment = false
		}).Ack(delegate(SaleItemPaymentCollectAck _, NetJobContext context)
		{
			// Both argument objects stay null unless the Success or DuplicatedOrderId branch
			// assigns them, so ackHandler can get an EventLogArgs built from two nulls.
			AssetArgs assetArgs = null;
			NonAssetArgs nassetArgs = null;
			if (_.Result == SaleItemPaymentResult.Success)
			{
				assetArgs = AssetArgs.New().Set(_.MoneyChangeList).Set(_.SiloChangeList)
					.Set(_.BarnChangeList)
					.Set(_.ClothBagChangeList)
					.Set(_.FurnitureChangeList)
					.Set(_.TicketChangeList)
					.Set(_.ArtifactChangeList);
				// Here PushIf takes a bool. Acquisition is skipped when no money, storage, cloth,
				// furniture, ticket or artifact change came back, but the job is still constructed
				// first.
				JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.AcquireAssets(Vector2.zero, assetArgs));
				// Mail changes go through NonAssetArgs, and that job is pushed unconditionally,
				// even when the mail list is absent.
				nassetArgs = NonAssetArgs.New().Set(Vector2.zero, _.MailChangeList);
				JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));
				JobHelper.PushIf(_.ChanceShopChangeList, Jobs.ApplyChanceShopChange(_.ChanceShopChangeList));
				JobHelper.PushIf(_.GoalItemEventChangeList, Jobs.ApplyGoalItemEventChange(_.GoalItemEventChangeList));
				JobHelper.PushIf(_.LevelChanceShopChangeList, Jobs.ApplyLevelChanceShopChange(_.LevelChanceShopChangeList));
				JobHelper.PushIf(_.PaymentFirstEventChangeList, Jobs.ApplyPaymentFirstEventChanges(_.PaymentFirstEventChangeList));
				JobHelper.PushIf(_.SpecialItemEventChangeList, Jobs.ApplySpecialItemEventChange(_.SpecialItemEventChangeList));
				JobHelper.PushIf(_.GachaPeriodTicketShopChangeList, Jobs.ApplyGachaPeriodTicketEventChanges(_.GachaPeriodTicketShopChangeList));
				JobHelper.Push(delegate
				{
					ManagerBase<EventLogManager>.Instance.OnSaleItemPaymentCollect(SaleItemRef, productID, _.Result, paymentInfo, _.PaymentFirstEventChangeList, EventLogArgs.New(assetArgs, nassetArgs));
				});
				// A retried payment that succeeds shows the retry-success text through the
				// ErrorMessage job.
				if (retry)
				{
					string message = StringUtil.GetUIString("Alert_PaymentRetrySuccess");
					JobHelper.Push(Jobs.ErrorMessage(message));
				}
			}
			else if (_.Result == SaleItemPaymentResult.DuplicatedOrderId)
			{
				// For DuplicatedOrderId the reply's lists are gathered only for the log and
				// ackHandler; nothing is acquired or applied in this branch.
				assetArgs = AssetArgs.New().Set(_.MoneyChangeList).Set(_.SiloChangeList)
					.Set(_.BarnChangeList)
					.Set(_.ClothBagChangeList)
					.Set(_.FurnitureChangeList)
					.Set(_.ArtifactChangeList)
					.Set(_.TicketChangeList);
				nassetArgs = NonAssetArgs.New().Set(Vector2.zero, _.MailChangeList);
				JobHelper.Push(delegate
				{
					ManagerBase<EventLogManager>.Instance.OnSaleItemPaymentCollect(SaleItemRef, productID, _.Result, paymentInfo, _.PaymentFirstEventChangeList, EventLogArgs.New(assetArgs, nassetArgs));
				});
			}
			else if (!retry || _.Result == SaleItemPaymentResult.VerificationError)
			{
				// Reached for any failure when not retrying, or for VerificationError during a
				// retry. Example: retry is true and Result is a failure other than
				// VerificationError, so this block is skipped, nothing is logged or shown, and
				// only ackHandler runs.
				JobHelper.Push(delegate
				{
					ManagerBase<EventLogManager>.Instance.OnSaleItemPaymentCollect(SaleItemRef, productID, _.Result, paymentInfo, null, null);
				});
				JobHelper.Push(delegate
				{
					// retry is true here only for VerificationError, so the retry-error text
					// appears only in that case; first attempts always get the general error text.
					string text = StringUtil.GetUIString((!retry) ? "Alert_PaymentError" : "Alert_PaymentRetryError");
					// This push happens from inside an already queued job, so the error message is
					// queued when that job runs, not when the reply arrives.
					JobHelper.Push(Jobs.ErrorMessage(text));
					DCon.LogWarning(string.Format("{0} (@OnError)", _.Result));
				});
			}
			// Pushed last for every Result, after whatever jobs the branch above queued.
			JobHelper.PushIf(ackHandler, delegate
			{
				ackHandler(_.Result, EventLogArgs.New(assetArgs, nassetArgs));
			});
		});
	}

	/// <summary>
	/// Buys a special-item event offer. Success grants the returned assets and mail, applies the
	/// special-item and money-achievement changes, and logs the purchase; failure only warns.
	/// </summary>
	public static void SendSpecialItemEventBuy(int SaleItemRef)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new SpecialItemEventBuyReq
		{
			SaleItemRef = SaleItemRef
		}).Ack(delegate(SpecialItemEventBuyAck a, NetJobContext context)
		{
			if (a.Result == SpecialItemEventBuyResult.Success)
			{
				AssetArgs assetArgs = AssetArgs.New().Set(a.MoneyChangeList).Set(a.SiloChangeList)
					.Set(a.BarnChangeList)
					.Set(a.ClothBagChangeList)
					.Set(a.FurnitureChangeList)
					.Set(a.TicketChangeList)
					.Set(a.ArtifactChangeList);
				// Same IsEmpty guard as the payment flow: acquisition is queued only when at least
				// one asset list produced changes.
				JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.AcquireAssets(Vector2.zero, assetArgs));
				NonAssetArgs nassetArgs = NonAssetArgs.New().Set(Vector2.zero, a.MailChangeList);
				JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));
				JobHelper.PushIf(a.SpecialItemEventChangeList, Jobs.ApplySpecialItemEventChange(a.SpecialItemEventChangeList));
				JobHelper.PushIf(a.MoneyAchieveEventChangeList, Jobs.ApplyMoneyAchieveEventChanges(a.MoneyAchieveEventChangeList));
				JobHelper.Push(delegate
				{
					ManagerBase<EventLogManager>.Instance.OnSpecialItemEventBuy(SaleItemRef, EventLogArgs.New(assetArgs, nassetArgs));
				});
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	/// <summary>
	/// Buys a goal-item event offer. It follows SendChanceShopBuy, but ackHandler is checked for
	/// null directly and, when present, is pushed with the Result for both success and failure.
	/// </summary>
	public static void SendGoalItemEventBuy(int SaleItemRef, Core.Action<GoalItemEventResult> ackHandler, bool retry)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new GoalItemEventBuyReq
		{
			SaleItemRef = SaleItemRef
		}).Ack(delegate(GoalItemEventBuyAck _, NetJobContext context)
		{
			if (_.Result == GoalItemEventResult.Success)
			{
				AssetArgs assetArgs = AssetArgs.New().Set(_.MoneyChangeList).Set(_.SiloChangeList)
					.Set(_.BarnChangeList)
					.Set(_.ClothBagChangeList)
					.Set(_.FurnitureChangeList)
					.Set(_.TicketChangeList)
					.Set(_.ArtifactChangeList);
				JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.AcquireAssets(Vector2.zero, assetArgs));
				NonAssetArgs nassetArgs = NonAssetArgs.New().Set(Vector2.zero, _.MailChangeList);
				JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));
				JobHelper.PushIf(_.GoalItemEventChangeList, Jobs.ApplyGoalItemEventChange(_.GoalItemEventChangeList));
				JobHelper.PushIf(_.MoneyAchieveEventChangeList, Jobs.ApplyMoneyAchieveEventChanges(_.MoneyAchieveEventChangeList));
				JobHelper.Push(delegate
				{
					ManagerBase<EventLogManager>.Instance.OnGoalItemEventBuy(SaleItemRef, EventLogArgs.New(assetArgs, nassetArgs));
				});
				// With retry set, success also shows the retry-success text, as in the other
				// purchase methods.
				if (retry)
				{
					string message = StringUtil.GetUIString("Alert_PaymentRetrySuccess");
					JobHelper.Push(Jobs.ErrorMessage(message));
				}
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
			}
			if (ackHandler != null)
			{
				JobHelper.Push(delegate
				{
					ackHandler(_.Result);
				});
			}
		});
	}

	/// <summary>
	/// Buys a chance-shop offer. ackHandler and retry are optional. Success grants assets, applies
	/// the chance-shop and money-achievement changes and logs; the handler is pushed for every
	/// Result.
	/// </summary>
	public static void SendChanceShopBuy(int SaleItemRef, Core.Action<ChanceShopResult> ackHandler = null, bool retry = false)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new ChanceShopBuyReq
		{
			SaleItemRef = SaleItemRef
		}).Ack(delegate(ChanceShopBuyAck _, NetJobContext context)
		{
			if (_.Result == ChanceShopResult.Success)
			{
				AssetArgs assetArgs = AssetArgs.New().Set(_.MoneyChangeList).Set(_.SiloChangeList)
					.Set(_.BarnChangeList)
					.Set(_.ClothBagChangeList)
					.Set(_.FurnitureChangeList)
					.Set(_.TicketChangeList)
					.Set(_.ArtifactChangeList);
				JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.AcquireAssets(Vector2.zero, assetArgs));
				NonAssetArgs nassetArgs = NonAssetArgs.New().Set(Vector2.zero, _.MailChangeList);
				JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));
				JobHelper.PushIf(_.ChanceShopChangeList, Jobs.ApplyChanceShopChange(_.ChanceShopChangeList));
				JobHelper.PushIf(_.MoneyAchieveEventChangeList, Jobs.ApplyMoneyAchieveEventChanges(_.MoneyAchieveEventChangeList));
				JobHelper.Push(delegate
				{
					ManagerBase<EventLogManager>.Instance.OnChanceShopBuy(SaleItemRef, EventLogArgs.New(assetArgs, nassetArgs));
				});
				if (retry)
				{
					string message = StringUtil.GetUIString("Alert_PaymentRetrySuccess");
					JobHelper.Push(Jobs.ErrorMessage(message));
				}
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
			}
			JobHelper.PushIf(ackHandler, delegate
			{
				ackHandler(_.Result);
			});
		});
	}

	/// <summary>
	/// Opens a chance-shop offer. On success it applies the shop changes, logs the open and shows
	/// the shop popup for chanceShopRef.
	/// </summary>
	public static void SendChanceShopOpen(int chanceShopRef)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new ChanceShopOpenReq
		{
			SaleItemRef = chanceShopRef
		}).Ack(delegate(object payload, NetJobContext context)
		{
			ChanceShopOpenAck chanceShopOpenAck = (ChanceShopOpenAck)payload;
			if (chanceShopOpenAck.Result == ChanceShopResult.Success)
			{
				// Null is checked explicitly here rather than with PushIf, so the apply job is
				// built only when a list exists.
				if (chanceShopOpenAck.ChanceShopChangeList != null)
				{
					JobHelper.Push(Jobs.ApplyChanceShopChange(chanceShopOpenAck.ChanceShopChangeList));
				}
				JobHelper.Push(delegate
				{
					ManagerBase<EventLogManager>.Instance.OnChanceShopOpen(chanceShopRef);
					// The opened offer shows in its popup.
					ManagerBase<UIManager>.Instance.ChangeToGUIView<ChanceShopWidget>("ChanceShop Widget", GUIViewOption.Default, widget => widget.chanceShopRef = chanceShopRef);
				});
			}
			else if (chanceShopOpenAck.Result == ChanceShopResult.AlreadyOpenChanceShop || chanceShopOpenAck.Result == ChanceShopResult.AlreadyExpired || chanceShopOpenAck.Result == ChanceShopResult.AlreadyBuyChanceShop || chanceShopOpenAck.Result == ChanceShopResult.AlreadyOpenOtherChanceShop)
			{
				// The four Already results are written to the debug log only; the player sees no
				// warning for them.
				DCon.LogError(chanceShopOpenAck.Result.ToString());
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(chanceShopOpenAck.Result.ToString(), chanceShopOpenAck));
			}
		});
	}

	/// <summary>
	/// Buys a level chance-shop offer. It has the same flow as SendChanceShopBuy, except that level
	/// chance-shop changes are applied instead of chance-shop changes.
	/// </summary>
	public static void SendLevelChanceShopBuy(int saleItemRef, Core.Action<LevelChanceShopResult> ackHandler, bool retry)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new LevelChanceShopBuyReq
		{
			SaleItemRef = saleItemRef
		}).Ack(delegate(LevelChanceShopBuyAck _, NetJobContext context)
		{
			if (_.Result == LevelChanceShopResult.Success)
			{
				AssetArgs assetArgs = AssetArgs.New().Set(_.MoneyChangeList).Set(_.SiloChangeList)
					.Set(_.BarnChangeList)
					.Set(_.ClothBagChangeList)
					.Set(_.FurnitureChangeList)
					.Set(_.TicketChangeList)
					.Set(_.ArtifactChangeList);
				JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.AcquireAssets(Vector2.zero, assetArgs));
				NonAssetArgs nassetArgs = NonAssetArgs.New().Set(Vector2.zero, _.MailChangeList);
				JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));
				JobHelper.PushIf(_.LevelChanceShopChangeList, Jobs.ApplyLevelChanceShopChange(_.LevelChanceShopChangeList));
				JobHelper.PushIf(_.MoneyAchieveEventChangeList, Jobs.ApplyMoneyAchieveEventChanges(_.MoneyAchieveEventChangeList));
				JobHelper.Push(delegate
				{
					ManagerBase<EventLogManager>.Instance.OnLevelChanceShopBuy(saleItemRef, EventLogArgs.New(assetArgs, nassetArgs));
				});
				if (retry)
				{
					string message = StringUtil.GetUIString("Alert_PaymentRetrySuccess");
					JobHelper.Push(Jobs.ErrorMessage(message));
				}
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
			}
			JobHelper.PushIf(ackHandler, delegate
			{
				ackHandler(_.Result);
			});
		});
	}

	/// <summary>
	/// Collects a billing entry. Money changes are acquired starting at pos, which the caller
	/// supplies, instead of Vector2.zero as elsewhere. Then billing changes are applied and the
	/// collect is logged.
	/// </summary>
	public static void SendBillingCollect(int billingNo, Vector2 pos, GOAction ackHandler)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new BillingCollectReq
		{
			BillingNo = billingNo
		}).Ack(delegate(BillingCollectAck a, NetJobContext context)
		{
			if (a.Result == BillingCollectResult.Success)
			{
				AssetArgs assetArgs = AssetArgs.New().Set(a.MoneyChangeList);
				JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.AcquireAssets(pos, assetArgs));
				JobHelper.PushIf(a.BillingChangeList, Jobs.ApplyBillingChanges(a.BillingChangeList));
				JobHelper.Push(delegate
				{
					ManagerBase<EventLogManager>.Instance.OnBillingCollect(billingNo, assetArgs);
				});
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
			// ackHandler runs for every Result, after either the success jobs or the warning.
			JobHelper.PushIf(ackHandler, delegate
			{
				ackHandler.Do();
			});
		});
	}

	/// <summary>
	/// Fetches the current fishing contest paper and stores it in the game session, then refreshes
	/// the pond fishing widget when it is open and expanded.
	/// </summary>
	public static void SendPondFishingContestPaper()
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new PondFishingContestPaperReq()).Ack(delegate(PondFishingContestPaperAck _, NetJobContext context)
		{
			if (_.Result == PondFishingContestPaperResult.Success)
			{
				JobHelper.Push(delegate
				{
					ManagerBase<DataManager>.Instance.GameSession.FishingPaper = new PondFishingPaperData
					{
						ExpireAt = ((_.PaperItemList != null) ? _.PaperExpireAt : (ManagerBase<NetworkManager>.Instance.Now + TimeSpan.FromSeconds(60.0))),
						Items = _.PaperItemList
					};
					PondFishingWidget widget = ManagerBase<WidgetManager>.Instance.GetWidget<PondFishingWidget>("Pond Fishing Widget");
					// Refresh happens only when the widget exists and is expanded; a collapsed
					// widget keeps its old display.
					if (widget != null && widget.IsExpanded())
					{
						widget.UpdatePondFishingInfo();
					}
				});
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
			}
		});
	}

	/// <summary>
	/// Opens the fishing contest. It applies main quest, contest, bingo and achievement changes
	/// from the reply, then logs the open with the main quest arguments.
	/// </summary>
	public static void SendPondFishingContestOpen()
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new PondFishingContestOpenReq()).Ack(delegate(PondFishingContestOpenAck a, NetJobContext context)
		{
			if (a.Result == PondFishingContestOpenResult.Success)
			{
				// Only main quest changes go through NonAssetArgs here; this job is pushed even
				// when that list is absent.
				NonAssetArgs nassetArgs = NonAssetArgs.New().Set(a.MainQuestChangeList);
				JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));
				// Contest changes are applied with playVFX false, so opening the contest plays no
				// visual effect for them.
				JobHelper.PushIf(a.PondFishingContestChangeList, Jobs.ApplyPondFishingContestChange(a.PondFishingContestChangeList, playVFX: false));
				JobHelper.PushIf(a.BingoChangeList, Jobs.ApplyBingoChange(a.BingoChangeList));
				JobHelper.PushIf(a.AchievementChangeList, Jobs.ApplyAchievementChange(a.AchievementChangeList));
				JobHelper.Push(delegate
				{
					ManagerBase<EventLogManager>.Instance.OnPondFishingContestOpen(nassetArgs);
				});
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}
}
