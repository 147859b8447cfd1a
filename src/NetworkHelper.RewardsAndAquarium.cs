/*
 * Sends reward, coupon, town-name, random-box, shop, aquarium and board-order requests through
 * NetworkManager.SendToTS, and handles each reply in a callback registered with Ack. Every method
 * works the same way. It builds a request and sends it. In the callback it branches on the reply's
 * Result enum. On success it packs the reply's change lists into AssetArgs or NonAssetArgs and
 * pushes apply, acquire and event-log jobs to JobHelper. On any other result it pushes an alert or
 * a warning job. Callbacks change no state themselves, and where a caller continuation exists it
 * is pushed after the state-change jobs.
 */
using System.Collections.Generic;
using UnityEngine;
using Core;
using QuavaRix;
using QuavaRix.Blueprint;

public static partial class NetworkHelper
{
	/// <summary>
	/// Only stuffType is used on the storage-overflow path, to choose which storage is reported
	/// full; pos is the origin passed to the asset-acquire job.
	/// </summary>
	public static void SendAchievementRewardCollect(
			int achievementRef, int groupRef, StuffType stuffType, Vector2 pos)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new AchievementRewardCollectReq { AchievementRef = achievementRef, GroupRef = groupRef }).Ack<AchievementRewardCollectAck>((a, context) =>
			{
				if (a.Result == AchievementResult.Success)
				{
					// The job is built from the list before PushIf decides, because C# evaluates
					// arguments eagerly, so Jobs.ApplyAchievementChange runs even when the list
					// does not let the push through.
					JobHelper.PushIf(a.AchievementChangeList, Jobs.ApplyAchievementChange(a.AchievementChangeList));
					// All eight asset change lists go into one AssetArgs. The event-log lambda
					// below captures this same object, so the log reports exactly what was
					// acquired.
					AssetArgs assetArgs = AssetArgs.New()
						.Set(a.LevelChangeList)
						.Set(a.MoneyChangeList)
						.Set(a.SiloChangeList)
						.Set(a.BarnChangeList)
						.Set(a.ClothBagChangeList)
						.Set(a.FurnitureChangeList)
						.Set(a.TicketChangeList)
						.Set(a.ArtifactChangeList);
					// The acquire job is queued only when at least one list added something, so an
					// achievement that grants only mail skips the acquire step.
					JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.AcquireAssets(pos, assetArgs, false));
					NonAssetArgs nassetArgs = NonAssetArgs.New()
						.Set(Vector2.zero, a.MailChangeList);
					// Pushed without a guard, so the non-asset job is queued even when the mail
					// list is empty.
					JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));
					JobHelper.Push(() =>
						{
							AppsFlyerAdapter.TraceAchievement(achievementRef);
						});
					JobHelper.Push(() =>
						{
							ManagerBase<EventLogManager>.Instance.OnAchievementRewardCollect(
								achievementRef, EventLogArgs.New(assetArgs, nassetArgs));
						});
				}
				else if (a.Result == AchievementResult.OverflowStuff)
				{
					// The reward item is not granted on this path; the caller's stuffType decides
					// which storage-full prompt is shown.
					JobHelper.Push(() =>
						{
							ManagerBase<UIManager>.Instance.StorageFull(stuffType);
						});
				}
				else if (a.Result == AchievementResult.OverflowClothBag)
				{
					JobHelper.Push(() =>
						{
							ManagerBase<WidgetManager>.Instance.Alert(
								AlertMessageType.Prohibition, "Alert_OverflowClothBag");
						});
				}
				else
				{
					// Any result not handled above is reported by its enum name, with the whole
					// reply attached.
					JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
				}
			});
	}

	/// <summary>
	/// nextFun is pushed after the result branch, so it runs after every outcome, whether success,
	/// a known coupon error or an unknown error.
	/// </summary>
	public static void SendCouponRewardCollect(
			string code, GOAction nextFun)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new CouponRewardCollectReq { Code = code }).Ack<CouponRewardCollectAck>((a, context) =>
			{
				if (a.Result == CouponResult.Success)
				{
					// A coupon grants only mail here, so no asset job is pushed, and the mail
					// origin is Vector2.zero.
					NonAssetArgs nassetArgs = NonAssetArgs.New()
						.Set(Vector2.zero, a.MailChangeList);

					JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));
					JobHelper.Push(() =>
						{
							ManagerBase<EventLogManager>.Instance.OnCouponRewardCollect(code, nassetArgs);
						});
				}
				else if (a.Result == CouponResult.BadCode)
				{
					// Each known coupon failure maps to its own localization key shown as a
					// prohibition alert; only unlisted results fall through to the generic
					// warning.
					JobHelper.Push(() =>
						{
							ManagerBase<WidgetManager>.Instance.Alert(
								AlertMessageType.Prohibition, "Coupon_Alert_BadCode");
						});
				}
				else if (a.Result == CouponResult.ExpiredCode)
				{
					JobHelper.Push(() =>
						{
							ManagerBase<WidgetManager>.Instance.Alert(
								AlertMessageType.Prohibition, "Coupon_Alert_ExpiredCode");
						});
				}
				else if (a.Result == CouponResult.AlreadyRewardedPack)
				{
					JobHelper.Push(() =>
						{
							ManagerBase<WidgetManager>.Instance.Alert(
								AlertMessageType.Prohibition, "Coupon_Alert_AlreadyReward");
						});
				}
				else if (a.Result == CouponResult.UnderflowRemainCount)
				{
					JobHelper.Push(() =>
						{
							ManagerBase<WidgetManager>.Instance.Alert(
								AlertMessageType.Prohibition, "Coupon_Alert_Underflow");
						});
				}
				else
				{
					JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
				}

				// Sits outside the if/else chain, so it is queued for every result, and only when
				// nextFun lets PushIf through.
				JobHelper.PushIf(nextFun, () =>
						{
							nextFun.Do();
						});
			});
	}

	public static void SendTownNameChange(string townName)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new TownNameChangeReq { TownName = townName }).Ack<TownNameChangeAck>((a, context) =>
			{
				if (a.Result == TownNameResult.Success)
				{
					// The name applied locally is the townName argument sent with the request, not
					// a value read from the reply.
					JobHelper.Push(Jobs.ApplyTownNameChange(townName));
				}
				else
				{
					JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
				}
			});
	}

	public static void SendRandomBoxOpen(int randomBoxRef, GOAction nextFun)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new RandomBoxOpenReq { RandomBoxRef = randomBoxRef }).Ack<RandomBoxOpenAck>((a, context) =>
			{
				if (a.Result == RandomBoxOpenResult.Success)
				{
					AssetArgs assetArgs = AssetArgs.New()
						.Set(a.TicketChangeList);

					// Tickets are the only asset here, applied through ApplyAssets with no screen
					// position, unlike the acquire jobs that take one.
					JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.ApplyAssets(assetArgs));
					JobHelper.PushIf(a.RandomBoxChangeList, Jobs.ApplyRandomBoxChanges(a.RandomBoxChangeList));
					JobHelper.Push(() =>
						{
							// Logged even when assetArgs is empty, so a box that yields no tickets
							// still produces an open event.
							ManagerBase<EventLogManager>.Instance.OnRandomBoxOpen(randomBoxRef, assetArgs);
						});
				}
				else
				{
					JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
				}

				JobHelper.PushIf(nextFun, () =>
					{
						nextFun.Do();
					});
			});
	}

	public static void SendRandomBoxRewardCollect(GOAction nextFun)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new RandomBoxRewardCollectReq()).Ack<RandomBoxRewardCollectAck>((_, context) =>
			{
				if (_.Result == RandomBoxRewardCollectResult.Success)
				{
					JobHelper.Push(() =>
							{
								RandomBoxRewardWidget w = ManagerBase<WidgetManager>.Instance
									.ShowWidget("RandomBox Reward Widget") as RandomBoxRewardWidget;
								// The whole reply is passed along with RandomBoxReward, so the
								// widget can read any other fields it needs.
								w.ResetLayout(_.RandomBoxReward, _);
							});
				}
				else
				{
					JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
				}

				JobHelper.PushIf(nextFun, () =>
					{
						nextFun.Do();
					});
			});
	}

	/// <summary>
	/// costCrystal is the client's own figure sent to the server; the balance applied afterwards
	/// comes from the reply's MoneyChangeList.
	/// </summary>
	public static void SendRandomBoxCoolTimeSkip(int costCrystal, GOAction nextFun)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new RandomBoxCoolTimeSkipReq { CostCrystal = costCrystal }).Ack<RandomBoxCoolTimeSkipAck>((_, context) =>
			{
				if (_.Result == RandomBoxCoolTimeSkipResult.Success)
				{
					AssetArgs assetArgs = AssetArgs.New()
							.Set(_.MoneyChangeList);

					JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.ApplyAssets(assetArgs));
					JobHelper.PushIf(_.RandomBoxChangeList, Jobs.ApplyRandomBoxChanges(_.RandomBoxChangeList));
					JobHelper.PushIf(_.MoneyAchieveEventChangeList, Jobs.ApplyMoneyAchieveEventChanges(_.MoneyAchieveEventChangeList));

					JobHelper.Push(() =>
						{
							// The log takes the raw MoneyChangeList rather than assetArgs, tagged
							// with the cool-time-skip event source.
							ManagerBase<EventLogManager>.Instance.OnMoneyChanged(
								EventSources.RandomBoxCoolTimeSkip, _.MoneyChangeList);
						});
				}
				else
				{
					JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
				}

				JobHelper.PushIf(nextFun, () =>
					{
						nextFun.Do();
					});
			});
	}

	public static void SendMarketReviewRewardCollect(MarketType marketType)
	{
		// Sending first and attaching Ack to the returned NetJobContext is the same flow as the
		// chained form used elsewhere.
		NetJobContext c = ManagerBase<NetworkManager>.Instance.SendToTS(new MarketReviewRewardCollectReq { Type = marketType });
		c.Ack<MarketReviewRewardCollectAck>((_, context) =>
			{
				if (_.Result == MarketReviewRewardCollectResult.Success)
				{
					// Money goes through ApplyAvatarMoneyChange instead of the AssetArgs pipeline,
					// so no acquire job is queued for this reward.
					JobHelper.PushIf(_.MoneyChangeList, Jobs.ApplyAvatarMoneyChange(_.MoneyChangeList));
					JobHelper.Push(() =>
						{
							ManagerBase<EventLogManager>.Instance.OnMoneyChanged(
								EventSources.MarketReviewRewardCollect, _.MoneyChangeList);
						});
				}
				else
				{
					JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
				}
			});
	}

	public static void SendAvatarPreferenceUpdate(List<QuavaRix.AvatarPreference> avatarPreferenceList)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new AvatarPreferenceUpdateReq
			{
				AvatarPreferenceList = avatarPreferenceList
			}).Ack<AvatarPreferenceUpdateAck>((a, context) =>
			{
				if (a.Result == AvatarPreferenceResult.Success)
				{
					// On success the list the caller sent is applied, not data from the reply. It
					// is read when the job runs, so later changes to it by the caller are what get
					// written.
					JobHelper.PushIf(avatarPreferenceList, () =>
						{
							foreach (QuavaRix.AvatarPreference pref in avatarPreferenceList)
							{
								// Each entry sets the flag for its Type. If two entries share a
								// Type, the later one overwrites the earlier.
								ManagerBase<DataManager>.Instance.GetMyAvatar()
									.AvatarPreferences[pref.Type] = pref.Active;
							}
						});
				}
				else
				{
					JobHelper.Push(Jobs.WarningMessage(
						a.Result.ToString(), a));
				}
			});
	}

	public static void SendTicketShopItemBuy(Vector2 position, int itemRef, Core.Action nextFun)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new TicketShopItemBuyReq { ItemRef = itemRef }).Ack<TicketShopItemBuyAck>((a, context) =>
			{
				if (a.Result == TicketShopItemBuyResult.Success)
				{
					AssetArgs assetArgs = AssetArgs.New()
						.Set(a.MoneyChangeList)
						.Set(a.TicketChangeList);

					// position is the origin for the acquire job covering both the money spent and
					// the tickets gained.
					JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.AcquireAssets(
								position, assetArgs, false));
					JobHelper.Push(() =>
						{
							// The prop data list is refreshed only while the player is in their
							// own town; elsewhere the job does nothing.
							if (ManagerBase<DataManager>.Instance.IsInMyTown())
							{
								ManagerBase<DataManager>.Instance.GetPropManage().RefreshDataList();
							}
						});
					JobHelper.PushIf(a.MoneyAchieveEventChangeList, Jobs.ApplyMoneyAchieveEventChanges(a.MoneyAchieveEventChangeList));
					JobHelper.Push(() =>
						{
							// The purchase has no non-asset part, so null is passed for it.
							ManagerBase<EventLogManager>.Instance.OnTicketShopItemBuy(
								EventLogArgs.New(assetArgs, null));
						});
				}
				else
				{
					JobHelper.Push(Jobs.WarningMessage(
							a.Result.ToString(), a));
				}

				// Queued for every result, so an open Ticket Shop Widget redraws after failures as
				// well as purchases.
				JobHelper.Push(() =>
					{
						if (ManagerBase<WidgetManager>.Instance.IsWidgetActive("Ticket Shop Widget"))
						{
							ManagerBase<WidgetManager>.Instance.GetWidget<TicketShopWidget>("Ticket Shop Widget").UpdateView();
						}
					});
				// nextFun is itself a Core.Action, so it is pushed directly as the job rather than
				// wrapped in a lambda.
				JobHelper.PushIf(nextFun, nextFun);
			});
	}

	public static void SendSeasonShopItemBuy(Vector2 position, int seasonShopRef, StuffType stuffType, Core.Action nextFun)
	{
		// seasonShopRef is sent as the event slot reference.
		ManagerBase<NetworkManager>.Instance.SendToTS(new SeasonShopEventBuyReq { SeasonShopEventSlotRef = seasonShopRef }).Ack<SeasonShopEventBuyAck>((a, context) =>
			{
				if (a.Result == SeasonShopEventResult.Success)
				{
					AssetArgs assetArgs = AssetArgs.New()
						.Set(a.MoneyChangeList)
						.Set(a.SiloChangeList)
						.Set(a.BarnChangeList)
						.Set(a.ClothBagChangeList)
						.Set(a.FurnitureChangeList)
						.Set(a.TicketChangeList)
						.Set(a.ArtifactChangeList);

					JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.AcquireAssets(
								position, assetArgs, false));

					// Unlike the achievement reward, mail here uses the purchase position as its
					// origin.
					NonAssetArgs nassetArgs = NonAssetArgs.New()
						.Set(position, a.MailChangeList);

					JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));
					JobHelper.Push(() =>
						{
							if (ManagerBase<DataManager>.Instance.IsInMyTown())
							{
								ManagerBase<DataManager>.Instance.GetPropManage().RefreshDataList();
							}
						});
					JobHelper.PushIf(a.MoneyAchieveEventChangeList, Jobs.ApplyMoneyAchieveEventChanges(a.MoneyAchieveEventChangeList));
					JobHelper.Push(() =>
						{
							ManagerBase<EventLogManager>.Instance.OnSeasonShopEventBuy(
								EventLogArgs.New(assetArgs, nassetArgs));
						});
				}
				else if (a.Result == SeasonShopEventResult.OverflowStuff)
				{
					JobHelper.Push(() =>
						{
							ManagerBase<UIManager>.Instance.StorageFull(stuffType);
						});
				}
				else if (a.Result == SeasonShopEventResult.OverflowClothBag)
				{
					JobHelper.Push(() =>
						{
							ManagerBase<WidgetManager>.Instance.Alert(
								AlertMessageType.Prohibition, "Alert_OverflowClothBag");
						});
				}
				else
				{
					JobHelper.Push(Jobs.WarningMessage(
							a.Result.ToString(), a));
				}

				// Like the ticket shop refresh, this runs after any result while the Event Shop
				// Widget is open.
				JobHelper.Push(() =>
					{
						if (ManagerBase<WidgetManager>.Instance.IsWidgetActive("Event Shop Widget"))
						{
                            ManagerBase<WidgetManager>.Instance.GetWidget<EventShopWidget>("Event Shop Widget").UpdateView();
						}
					});
				JobHelper.PushIf(nextFun, nextFun);
			});
	}

	/// <summary>
	/// ackHandler is pushed after the result branch, so it follows both success and failure
	/// handling.
	/// </summary>
	public static void SendAquariumAdd(int aquariumRefID, GrPos pos, QuavaRix.Blueprint.Direction dir, GOAction ackHandler)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new AquariumAddReq
		{
			AquariumRef = aquariumRefID,
			Pos = pos,
			Direction = dir
		}).Ack<AquariumAddAck>((_, context) =>
			{
				if (_.Result == AquariumResult.Success)
				{
					AssetArgs assetArgs = AssetArgs.New()
						.Set(_.MoneyChangeList);

					// Pushed without an IsEmpty check, so ApplyAssets is queued even when
					// MoneyChangeList adds nothing.
					JobHelper.Push(Jobs.ApplyAssets(assetArgs));
					JobHelper.PushIf(_.AquariumChangeList, Jobs.ApplyAquariumChange(_.AquariumChangeList));
					JobHelper.Push(() =>
						{
							// The aquarium change list is read from the reply inside the job and
							// logged as a construction together with the money spent.
							ManagerBase<EventLogManager>.Instance.OnAquariumConstruct(
									_.AquariumChangeList, assetArgs);
						});
				}
				else
				{
					JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
				}
				JobHelper.Push(ackHandler);
			});
	}

	/// <summary>
	/// There is no caller callback, so nothing outside this method learns when the move is
	/// confirmed.
	/// </summary>
	public static void SendAquariumMove(GrPos pos, QuavaRix.Blueprint.Direction dir)
	{
		NetJobContext c = ManagerBase<NetworkManager>.Instance.SendToTS(new AquariumMoveReq
		{
			Pos = pos,
			Direction = dir
		});

		c.Ack<AquariumMoveAck>((a, context) =>
			{
				if (a.Result == AquariumResult.Success)
				{
					JobHelper.PushIf(a.AquariumChangeList, Jobs.ApplyAquariumChange(a.AquariumChangeList));
				}
				else
				{
					JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
				}
			});
	}

	public static void SendAquariumUpgrade(int aquariumRefID, Core.Action nextFun)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new AquariumUpgradeReq
		{
			AquariumRef = aquariumRefID
		}).Ack<AquariumUpgradeAck>((_, context) =>
			{
				if (_.Result == AquariumResult.Success)
				{
					// An upgrade can cost barn items as well as money, so both lists feed one
					// ApplyAssets job.
					AssetArgs assetArgs = AssetArgs.New()
						.Set(_.MoneyChangeList)
						.Set(_.BarnChangeList);

					JobHelper.Push(Jobs.ApplyAssets(assetArgs));
					JobHelper.PushIf(_.AquariumChangeList, Jobs.ApplyAquariumChange(_.AquariumChangeList));
					JobHelper.Push(() =>
						{
							// Upgrades use the same construction event as a new build.
							ManagerBase<EventLogManager>.Instance.OnAquariumConstruct(
									_.AquariumChangeList, assetArgs);
						});
				}
				else
				{
					JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
				}
				JobHelper.Push(nextFun);
			});
	}

	public static void SendAquariumComplete(Core.Action ackHandler)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new AquariumCompleteReq()).Ack<AquariumCompleteAck>((a, context) =>
			{
				if (a.Result == AquariumResult.Success)
				{
					JobHelper.PushIf(a.AquariumChangeList, Jobs.ApplyAquariumChange(a.AquariumChangeList));
					// Aquarium changes are pushed before the fish reward info, so the reward is
					// applied after the new aquarium state.
					JobHelper.PushIf(a.FishRewardInfo, Jobs.ApplyAquariumChangeFishReward(a.FishRewardInfo));
				}
				else
				{
					JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
				}
				JobHelper.Push(ackHandler);
			});
	}

	/// <summary>
	/// aquariumRefID is not part of the request; it only becomes event-log data. costCrystalSum is
	/// the price the client sends.
	/// </summary>
	public static void SendAquariumCompleteNow(
		int aquariumRefID, int costCrystalSum, Core.Action ackHandler, Core.Action underflowCrystalHandler)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(
			new AquariumCompleteNowReq { CostCrystalSum = costCrystalSum }).Ack<AquariumCompleteNowAck>((_, context) =>
		{
			if (_.Result == AquariumResult.Success)
			{
				JobHelper.PushIf(_.AquariumChangeList, Jobs.ApplyAquariumChange(_.AquariumChangeList));
				JobHelper.PushIf(_.FishRewardInfo, Jobs.ApplyAquariumChangeFishReward(_.FishRewardInfo));
				JobHelper.PushIf(_.MoneyChangeList, Jobs.ApplyAvatarMoneyChange(_.MoneyChangeList));
				JobHelper.PushIf(_.MoneyAchieveEventChangeList, Jobs.ApplyMoneyAchieveEventChanges(_.MoneyAchieveEventChangeList));
				JobHelper.Push(() =>
					{
						// The money log is tagged with the aquarium reference through
						// EventLog.WithData, so the spend can be traced to the aquarium.
						ManagerBase<EventLogManager>.Instance.OnMoneyChanged(
							EventSources.AquariumCompleteNow, 
							EventLog.WithData(EventKeys.AquariumRef, aquariumRefID), _.MoneyChangeList);
					});
			}
			else if (_.Result == AquariumResult.UnderflowCrystal)
			{
				// An insufficient-crystal result goes to the caller's handler instead of the
				// generic warning; ackHandler is still pushed after it.
				JobHelper.Push(underflowCrystalHandler);
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
			}
			JobHelper.Push(ackHandler);
		});
	}

	public static void SendAquariumFishAdd(int fishRefID, short fishGrade, int fishSize)
	{
		long residentID = ManagerBase<DataManager>.Instance.GetResident().ID;

		ManagerBase<NetworkManager>.Instance.SendToTS(new AquariumFishAddReq
		{
			FishRef = fishRefID,
			FishGrade = fishGrade,
			FishSize = fishSize
		}).Ack<AquariumFishAddAck>((a, context) =>
			{
				if (a.Result == AquariumResult.Success)
				{
					// A successful add updates the aquarium, removes the fish through the keepnet
					// changes, and updates the reward info, in that order.
					JobHelper.PushIf(a.AquariumChangeList, Jobs.ApplyAquariumChange(a.AquariumChangeList));
					JobHelper.PushIf(a.FishKeepnetChangeList, Jobs.ApplyKeepnetChange(a.FishKeepnetChangeList));
					JobHelper.PushIf(a.FishRewardInfo, Jobs.ApplyAquariumChangeFishReward(a.FishRewardInfo));

					// Main-quest progress from adding a fish travels as non-asset data and is
					// logged with the fish reference.
					NonAssetArgs nassetArgs = NonAssetArgs.New()
						.Set(a.MainQuestChangeList);

					JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));
					JobHelper.Push(() =>
						{
							ManagerBase<EventLogManager>.Instance.OnAquariumFishAdd(
								fishRefID, nassetArgs);
						});
				}
				else if (a.Result == AquariumResult.OverflowRiverFishTank || 
						a.Result == AquariumResult.OverflowSeaFishTank)
				{
					JobHelper.Push(() =>
						{
							ManagerBase<UIManager>.Instance.ChangeToGUIView<FishingMessageWidget>(
								"Fishing Message Widget", GUIViewOption.Default, __ =>
								{
									// The message is set in the widget's setup callback passed to
									// ChangeToGUIView.
									__.message = FishingMessage.AquariumFull;
								});
						});
				}
				else
				{
					JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
				}
			});
	}

	public static void SendAquariumFishSell(int fishNo, int fishRefID, int grade, GOAction ackHandler)
	{
		// Only FishNo goes to the server; fishRefID feeds only the sell log.
		ManagerBase<NetworkManager>.Instance.SendToTS(new AquariumFishRemoveReq
		{
			FishNo = fishNo
		}).Ack<AquariumFishRemoveAck>((a, context) =>
			{
				if (a.Result == AquariumResult.Success)
				{
					JobHelper.PushIf(a.AquariumChangeList, Jobs.ApplyAquariumChange(a.AquariumChangeList));
					JobHelper.PushIf(a.FishRewardInfo, Jobs.ApplyAquariumChangeFishReward(a.FishRewardInfo));
					// ackHandler runs only on success, after the aquarium and reward updates and
					// before the log.
					JobHelper.PushIf(ackHandler, () =>
						{
							ackHandler.Do();
						});
					JobHelper.Push(() =>
						{
							ManagerBase<EventLogManager>.Instance.OnAquariumFishSell(fishRefID);
						});
				}
				else
				{
					JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
				}
			});
	}

	public static void SendAquariumFishRewardCollect(int reward, Transform target)
	{
		// Aquarium data is locked before the request goes out. The matching unlock is pushed at
		// the end of the callback for every result.
		ManagerBase<BuildingManager>.Instance.FindAquariumController().GetData().Lock(true);
		ManagerBase<NetworkManager>.Instance.SendToTS(new AquariumFishRewardCollectReq
		{
			Reward = reward
		}).Ack<AquariumFishRewardCollectAck>((_, context) =>
			{
				if (_.Result == AquariumResult.Success)
				{
					JobHelper.PushIf(_.FishRewardInfo, Jobs.ApplyAquariumChangeFishReward(_.FishRewardInfo));
					// The acquire job is created only when this outer job runs, not when the
					// callback runs, so target is checked for null at that later point. Unity's
					// overloaded null check also treats a destroyed Transform as null.
					JobHelper.PushIf(_.MoneyChangeList, () =>
						{
							if (target != null)
							{
								// With a live target, the coins fly from the target's world
								// position; otherwise they fall back to the screen-space acquire
								// at Vector2.zero.
								JobHelper.Push(
									Jobs.AcquireAssetsInField(
										target.position, 1.0f, AssetArgs.New().Set(_.MoneyChangeList), false));
							}
							else
							{
								JobHelper.Push(
									Jobs.AcquireAssets(
										Vector2.zero, AssetArgs.New().Set(_.MoneyChangeList), false));
							}
						});
					JobHelper.Push(() =>
						{
							ManagerBase<EventLogManager>.Instance.OnAquariumFishRewardCollect(_.MoneyChangeList);
						});
				}
				else
				{
					JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
				}

				// Pushed outside the result branch so a failed collect also releases the lock
				// taken before sending.
				JobHelper.Push(() =>
					{
						ManagerBase<BuildingManager>.Instance.FindAquariumController().GetData().Lock(false);
					});
			});
	}

	public static void SendAquariumFishFeedRewardCollect(FishHabitat habitat, Transform target)
	{
		NetJobContext c = ManagerBase<NetworkManager>.Instance.SendToTS(new AquariumFishFeedRewardCollectReq
		{
			Habitat = habitat
		});

		c.Ack<AquariumFishFeedRewardCollectAck>((a, context) =>
			{
				if (a.Result == AquariumResult.Success)
				{
					JobHelper.PushIf(a.AquariumChangeList, Jobs.ApplyAquariumChange(a.AquariumChangeList));
				}
				else
				{
					JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
				}
			});
	}

	public static void SendAquariumFishFeed(FishHabitat habitat)
	{
		// The resident ID is read when the request is sent, not when the reply arrives, and the
		// feed log uses this captured value.
		long residentID = ManagerBase<DataManager>.Instance.GetResident().ID;

		ManagerBase<NetworkManager>.Instance.SendToTS(new AquariumFishFeedReq
		{
			Habitat = habitat
		}).Ack<AquariumFishFeedAck>((a, context) =>
			{
				if (a.Result == AquariumResult.Success)
				{
					// Feed info is applied before the aquarium change list, followed by any money
					// or tickets the feeding yields.
					JobHelper.PushIf(a.AquariumFishFeedInfo, Jobs.ApplyAquariumFishFeedChange(a.AquariumFishFeedInfo));
					JobHelper.PushIf(a.AquariumChangeList, Jobs.ApplyAquariumChange(a.AquariumChangeList));

					AssetArgs assetArgs = AssetArgs.New()
						.Set(a.MoneyChangeList)
						.Set(a.TicketChangeList);

					JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.AcquireAssets(
								Vector2.zero, assetArgs, false));
					JobHelper.Push(() =>
						{
							// Habitat is reduced to two codes for logging. Value 0 logs 0 and any
							// other value logs 1, so a habitat stored as 2 also logs 1.
							ManagerBase<EventLogManager>.Instance.OnAquariumFishFeed(
								residentID, ((int)habitat == 0 ? 0 : 1), assetArgs);
						});
				}
				else
				{
					JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
				}
			});
	}

	public static void SendBoardOrderOpen()
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new BoardOrderOpenReq()).Ack<BoardOrderOpenAck>((a, context) =>
			{
				if (a.Result == BoardOrderOpenResult.Success)
				{
					// Only board order changes come back on open; no assets or callbacks are
					// involved.
					JobHelper.PushIf(a.BoardOrderChangeList, Jobs.ApplyBoardOrderChanges(a.BoardOrderChangeList));
				}
				else
				{
					JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
				}
			});
	}

	public static void SendBoardOrderRefuse(BoardOrderItemData order, GOAction ackHandler)
	{
		// Only the order's SlotNo is sent, so the server identifies the order by its slot.
		ManagerBase<NetworkManager>.Instance.SendToTS(new BoardOrderItemRefuseReq
		{
			SlotNo = order.SlotNo
		}).Ack<BoardOrderItemRefuseAck>((a, context) =>
			{
				if (a.Result == BoardOrderItemRefuseResult.Success)
				{
					JobHelper.PushIf(a.BoardOrderChangeList, Jobs.ApplyBoardOrderChanges(a.BoardOrderChangeList));
				}
				else
				{
					JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
				}
				// ackHandler is queued after the branch, so it runs whether the refusal succeeded
				// or produced a warning.
				JobHelper.PushIf(ackHandler, () =>
					{
						ackHandler.Do();
					});
			});
	}
}
