/*
 * Sends player requests to the DS or TS server through NetworkManager and attaches a callback for
 * each acknowledgement. The callbacks mostly do no game work themselves: they push jobs onto
 * JobHelper, so local state changes, UI and event logging happen later, in the order pushed. Login
 * runs in steps: DS account auth and town booking, then TS account auth, town login prepare and
 * visit, then the town-load-finished notice. Gameplay requests follow one shape: on a success
 * result they push jobs that apply the server's change lists, and on other results they push a
 * warning or a specific UI reaction. Shared state lives in the ManagerBase singletons, mainly
 * DataManager.
 */
using Core;
using QuavaRix;
using Blueprint = QuavaRix.Blueprint;

public static partial class NetworkHelper
{
	/// <summary>
	/// Static handler slots typed by acknowledgement message, each taking the ack payload and its
	/// NetJobContext; jobProcAuth and jobProcEventLog are NetJobHandler values instead.
	/// </summary>
	static NetJobHandler jobProcAuth;
	static Action<ShopItemUpdateAck, NetJobContext> ahShopItemUpdateAck;
	static Action<ShopMoveAck, NetJobContext> ahShopMoveAck;
	static Action<SlotBuildingUpgradeAck, NetJobContext> ahSlotBuildingUpgradeAck;
	static Action<WareHouseMoveAck, NetJobContext> ahWareHouseMoveAck;
	static Action<HouseMoveAck, NetJobContext> ahHouseMoveAck;
	static Action<BeautyShopMoveAck, NetJobContext> ahBeautyShopMoveAck;
	static Action<CraftShopMoveAck, NetJobContext> ahCraftShopMoveAck;
	static Action<GachaRenewAck, NetJobContext> ahGachaRenewAck;
	static Action<MailReadAck, NetJobContext> ahMailReadAck;
	static Action<MailReadAllAck, NetJobContext> ahMailReadAllAck;
	static Action<MailAck, NetJobContext> ahMailAck;
	static Action<MarketReviewRewardCollectAck, NetJobContext> ahMarketReviewRewardCollectAck;
	static Action<AquariumMoveAck, NetJobContext> ahAquariumMoveAck;
	static Action<AquariumFishFeedRewardCollectAck, NetJobContext> ahAquariumFishFeedRewardCollectAck;
	static Action<BoardOrderOpenAck, NetJobContext> ahBoardOrderOpenAck;
	static Action<OneToOneChatCloseAck, NetJobContext> ahOneToOneChatCloseAck;
	static Action<ChatGroupUpdateAck, NetJobContext> ahChatGroupUpdateAck;
	static Action<DwellerActionCapacityIncreaseAck, NetJobContext> ahDwellerActionCapacityIncreaseAck;
	static Action<FacebookAccountRegisterAck, NetJobContext> ahFacebookAccountRegisterAck;
	static Action<FacebookAccountUnregisterAck, NetJobContext> ahFacebookAccountUnregisterAck;
	static Action<FacebookFriendRewardCollectAck, NetJobContext> ahFacebookFriendRewardCollectAck;
	static Action<FacebookFriendPaperAck, NetJobContext> ahFacebookFriendPaperAck;
	static Action<FacilityMoveAck, NetJobContext> ahFacilityMoveAck;
	static Action<FactoryMoveAck, NetJobContext> ahFactoryMoveAck;
	static Action<FarmMoveAck, NetJobContext> ahFarmMoveAck;
	static Action<FarmRemoveAck, NetJobContext> ahFarmRemoveAck;
	static Action<FieldDecoMoveAck, NetJobContext> ahFieldDecoMoveAck;
	static Action<FieldDecoRemoveAck, NetJobContext> ahFieldDecoRemoveAck;
	static Action<FieldDecoRemoveByRefAck, NetJobContext> ahFieldDecoRemoveByRefAck;
	static Action<FieldDecoRemoveAllAck, NetJobContext> ahFieldDecoRemoveAllAck;
	static Action<NamePlateMoveAck, NetJobContext> ahNamePlateMoveAck;
	static Action<NamePlateRemoveAck, NetJobContext> ahNamePlateRemoveAck;
	static Action<NamePlateTextChangeAck, NetJobContext> ahNamePlateTextChangeAck;
	static Action<FriendPaperAck, NetJobContext> ahFriendPaperAck;
	static Action<FriendFollowerPaperAck, NetJobContext> ahFriendFollowerPaperAck;
	static Action<FriendHelperPaperAck, NetJobContext> ahFriendHelperPaperAck;
	static Action<FriendSupplyHelpNeederPaperAck, NetJobContext> ahFriendSupplyHelpNeederPaperAck;
	static Action<FriendHandHelpNeederPaperAck, NetJobContext> ahFriendHandHelpNeederPaperAck;
	static Action<FriendRecommendationListAck, NetJobContext> ahFriendRecommendationListAck;
	static Action<FriendSearchAck, NetJobContext> ahFriendSearchAck;
	static Action<SnsInvitationRewardCollectAck, NetJobContext> ahSnsInvitationRewardCollectAck;
	static Action<SnsInvitationAddAck, NetJobContext> ahSnsInvitationAddAck;
	static NetJobHandler jobProcEventLog;
	static Action<OutfitOriginReplaceAck2, NetJobContext> ahOutfitOriginReplaceAck2;
	static Action<PondFishingContestPaperAck, NetJobContext> ahPondFishingContestPaperAck;
	static Action<PondFishingContestOpenAck, NetJobContext> ahPondFishingContestOpenAck;
	static Action<PondFishingContestRewardInfoAck, NetJobContext> ahPondFishingContestRewardInfoAck;
	static Action<PondFishingTokenAddNowAck, NetJobContext> ahPondFishingTokenAddNowAck;
	static Action<EventQuestSyncAck, NetJobContext> ahEventQuestSyncAck;
	static Action<RanchMoveAck, NetJobContext> ahRanchMoveAck;
	static Action<RoadShopAdvertPaperAck, NetJobContext> ahRoadShopAdvertPaperAck;
	static Action<LaboratoryMoveAck, NetJobContext> ahLaboratoryMoveAck;
	static Action<SpecialtyMakerMoveAck, NetJobContext> ahSpecialtyMakerMoveAck;
	static Action<SpecialtyMakerHanderTargetAck, NetJobContext> ahSpecialtyMakerHanderTargetAck;
	static Action<TownDayNightStateChangeAck, NetJobContext> ahTownDayNightStateChangeAck;
	static Action<TreeMoveAck, NetJobContext> ahTreeMoveAck;
	/// <summary>
	/// Parameterless Action slots, one per named outcome.
	/// </summary>
	static Action ahNone;
	static Action ahRedirectionToDS;
	static Action ahNoMoney;
	static Action ahNoCrystals;
	static Action ahNoHearts;
	static Action ahHiddenAppProhibition;
	static Action ahHiddenIPProhibition;
	static Action ahInvalidSite;
	static Action ahInvalidTilePosition;
	static Action ahUnknownIAPFail;
	static Action ahStateMismatch;
	static Action ahWiderRange;
	static Action ahUnknownResult;
	static Action ahBadRequest;
	static Action ahExpired;
	static Action ahTimeout;

	/// <summary>
	/// Builds the DS auth request from the auth context, the build config and the account's country
	/// and language codes. The ack payload is cast directly to DSAccountAuthAck, so a payload of
	/// another type throws. authCtx handles the ack only when the pushed job runs.
	/// </summary>
	static public void SendAuth(IAuthContext authCtx)
	{
		ManagerBase<NetworkManager>.Instance.SendToDS(new DSAccountAuthReq()
		{
			AvatarId = authCtx.AvatarID,
			Version = GameConfig.GetApplicationVersion(),
			MarketType = GameConfig.Build.MarketType,
			Info = GameConfig.GetClientInfo(),
			ConnectionMode = authCtx.ConnectionMode,
			DeviceCountryCode = GameManager.Account.DeviceCountryCode,
			MccCountryCode = GameManager.Account.MccCountryCode,
			IpCountryCode = GameManager.Account.IpCountryCode,
			DeviceLangCode = GameManager.Account.DeviceLanguage,
			GlobalSessionKey = GameManager.Connection.GlobalSessionKey,
			Publisher = GameConfig.Build.Publisher,
		}).Ack(delegate(object payload, NetJobContext context)
		{
			JobHelper.Push(delegate ()
			{
				LCon.Log("=> OnDSAuthAck ({0})", authCtx.ToString());
				authCtx.OnDSAccountAuthAck((DSAccountAuthAck)payload);
			});
		});
	}

	/// <summary>
	/// Sends only the town id to DS; the reply reaches authCtx through a queued job, as in
	/// SendAuth.
	/// </summary>
	static public void SendTownBooking(long townId, IAuthContext authCtx)
	{
		LCon.Log("=> SendTownBooking");

		ManagerBase<NetworkManager>.Instance.SendToDS(new DSTownBookingReq()
		{
			TownId = townId,
		}).Ack(delegate(object payload, NetJobContext context)
		{
			JobHelper.Push(delegate ()
			{
				LCon.Log("=> OnDSTownBooking ({0})", authCtx.ToString());
				authCtx.OnDSTownBookingAck((DSTownBookingAck)payload);
			});
		});
	}

	/// <summary>
	/// Sends the same fields as SendAuth, but to TS in a TSAccountAuthReq, so a field added to one
	/// request may need adding to the other.
	/// </summary>
	static public void SendTSAccountAuth(IAuthContext authCtx)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new TSAccountAuthReq()
		{
			AvatarId = authCtx.AvatarID,
			Version = GameConfig.GetApplicationVersion(),
			MarketType = GameConfig.Build.MarketType,
			Info = GameConfig.GetClientInfo(),
			ConnectionMode = authCtx.ConnectionMode,
			DeviceCountryCode = GameManager.Account.DeviceCountryCode,
			MccCountryCode = GameManager.Account.MccCountryCode,
			IpCountryCode = GameManager.Account.IpCountryCode,
			DeviceLangCode = GameManager.Account.DeviceLanguage,
			GlobalSessionKey = GameManager.Connection.GlobalSessionKey,
			Publisher = GameConfig.Build.Publisher,
		}).Ack(delegate(object payload, NetJobContext context)
		{
			JobHelper.Push(delegate ()
			{
				LCon.Log("=> OnTSAccountAuth ({0})", authCtx.ToString());
				authCtx.OnTSAccountAuthAck((TSAccountAuthAck)payload);
			});
		});
	}

	/// <summary>
	/// The typed Ack&lt;AvatarTownLoginPrepareAck&gt; hands the payload over already typed, so no
	/// manual cast is needed before queuing it for authCtx.
	/// </summary>
	static public void SendAvatarTownLoginPrepare(long townID, IAuthContext authCtx)
	{
		LCon.Log("=> SendAvatarTownLoginPrepare");

		ManagerBase<NetworkManager>.Instance.SendToTS(new AvatarTownLoginPrepareReq()
		{
			TownId = townID,
		}).Ack<AvatarTownLoginPrepareAck>(delegate (AvatarTownLoginPrepareAck _, NetJobContext context)
		{
			JobHelper.Push(delegate ()
			{
				LCon.Log("=> AvatarTownLoginPrepare ({0})", authCtx.ToString());
				authCtx.OnAvatarTownLoginPrepare(_);
			});
		});
	}

	static public void SendTSAccountBye()
	{
		// Fire-and-forget: no ack callback is attached, so nothing runs when TS answers.
		ManagerBase<NetworkManager>.Instance.SendToTS(new TSAccountByeReq());
	}

	/// <summary>
	/// The UTC offset comes from the local machine clock at send time, and outfit is read again
	/// inside the ack, so it must be non-null whenever registration succeeds.
	/// </summary>
	static public void SendAvatarRegister(long avatarID, Blueprint.Gender gender, AvatarOutfit outfit, short timeZone, AvatarRegisterRandomType randomOutfit, IAuthContext authCtx, Action ackHandler)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new AvatarRegisterReq()
		{
			AvatarId = avatarID,
			Gender = gender,
			Outfit = outfit,
			RandomOutfit = randomOutfit,
			UiLangCode = Locale.Current.Lang,
			UtcOffset = System.DateTimeOffset.Now.Offset,
		}).Ack<AvatarRegisterAck>(delegate (AvatarRegisterAck _, NetJobContext context)
		{
			JobHelper.Push(delegate()
			{
				// The avatar-creation log runs before authCtx sees the ack; the last argument
				// records whether the outfit was randomly chosen.
				if (_.Result == AvatarRegisterResult.Success)
				{
					ManagerBase<EventLogManager>.Instance.OnAvatarCreate(gender, outfit.HairRef, outfit.HairColorRef, outfit.FaceRef, outfit.SkinColorRef, outfit.BodyRef, randomOutfit == AvatarRegisterRandomType.Outfit);
				}
				authCtx.OnAvatarRegisterAck(_);
				// ackHandler runs only on failure, after authCtx has handled the result, and is
				// called without a null check.
				if (_.Result != AvatarRegisterResult.Success)
				{
					ackHandler();
				}
			});
		});
	}

	static public void SendAvatarUnregister(IAuthContext authCtx)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new AvatarUnregisterReq()
		{
			AvatarId = authCtx.AvatarID,
		}).Ack(delegate(object payload, NetJobContext context)
		{
			JobHelper.Push(delegate ()
			{
				// Uses 'as' rather than a cast, so a payload of another type reaches
				// OnAvatarUnregisterAck as null instead of throwing.
				authCtx.OnAvatarUnregisterAck(payload as AvatarUnregisterAck);
			});
		});
	}

	static public void SendAvatarTownLoginVisit(long avatarID, long townID, IAuthContext authCtx)
	{
		// Prepares DataManager for a town load before the visit request goes out.
		ManagerBase<DataManager>.Instance.OnBeforeTownLoad();

		ManagerBase<NetworkManager>.Instance.SendToTS(new AvatarTownLoginVisitReq()
		{
			AvatarId = avatarID,
			TownId = townID,
			ChatChannelRef = (short)ManagerBase<DataManager>.Instance.chatChannel,
			FacebookId = FacebookHelper.GetUserId(),
			UiLangCode = Locale.Current.Lang,
			UtcOffset = System.DateTimeOffset.Now.Offset,
		}).Ack<AvatarTownLoginVisitAck>(delegate(AvatarTownLoginVisitAck a, NetJobContext context)
		{
			// Runs directly in the network callback, not as a job, so the job queue is unlocked
			// and resumed before the visit jobs below are pushed.
			JobHelper.Unlock();
			JobHelper.Resume();
			LCon.Log("=> OnAvatarTownLoginVisit ({0})", authCtx.ToString());
			LCon.Log("   ServerTime: {0}", ManagerBase<NetworkManager>.Instance.Now);
			// OnAvatarTownLoginVisitAck is called right here and returns the job to queue; the
			// visit event log is pushed after it, so it runs once that job has been queued ahead
			// of it.
			JobHelper.Push(authCtx.OnAvatarTownLoginVisitAck(a));
			JobHelper.Push(delegate()
			{
				ManagerBase<EventLogManager>.Instance.OnTownVisit(townID);
			});
		});
	}

	static public void SendTownLoadFinished()
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new TownLoadFinishedReq()).Ack(delegate(object payload, NetJobContext context)
		{
			JobHelper.Push(delegate ()
			{
				// The town is flagged as loaded before the player character's spawn is announced
				// to its P2P group; GetPlayerCharacter must return a character that has a
				// CharacterNetSync component.
				ManagerBase<DataManager>.Instance.townLoadFinished = true;
				ManagerBase<AvatarManager>.Instance.GetPlayerCharacter().GetComponent<CharacterNetSync>().NotifySpawn(ManagerBase<DataManager>.Instance.GetP2PGroupID());
			});
		});
	}
	
	static public void SendAvatarNicknameChange(string nickname, GOAction<NicknameResult> ackHandler)
	{
		// Captures the current nickname before sending, because the success job overwrites it and
		// the event log needs both old and new names.
		string oldNickname = ManagerBase<DataManager>.Instance.GetMyAvatar().Nickname;

		ManagerBase<NetworkManager>.Instance.SendToTS(new AvatarNicknameChangeReq()
		{
			NewNickname = nickname,
		}).Ack<AvatarNicknameChangeAck>(delegate(AvatarNicknameChangeAck _, NetJobContext context)
		{
			if (_.Result == NicknameResult.Success)
			{
				// Each Jobs factory call is evaluated as an argument, so it runs whether or not
				// PushIf then decides to queue its result.
				JobHelper.PushIf(_.NicknameChangeList, Jobs.ApplyAvatarNicknameChange(_.NicknameChangeList));
				JobHelper.PushIf(_.MoneyChangeList, Jobs.ApplyAvatarMoneyChange(_.MoneyChangeList));
				JobHelper.PushIf(_.MoneyAchieveEventChangeList, Jobs.ApplyMoneyAchieveEventChanges(_.MoneyAchieveEventChangeList));

				// Pushed after the change-list jobs, so the avatar, resident, hub nickname and
				// world event update only after those jobs run.
				JobHelper.Push(delegate ()
				{
					ManagerBase<DataManager>.Instance.GetMyAvatar().Nickname = nickname;
					ManagerBase<DataManager>.Instance.GetResident().ChangeNickname(nickname);
					CylarixHubMain.Instance.SetGameNickName(nickname, ManagerBase<DataManager>.Instance.GetMyAvatar().Level);
					ManagerBase<WorldEventManager>.Instance.SendEvent(E_WORLD_EVENT.TOWN_NAME_CHNAGED);
					ManagerBase<EventLogManager>.Instance.OnAvatarNicknameChange(oldNickname, nickname, _.MoneyChangeList);
				});
			}
			else if (_.Result == NicknameResult.BadNickname)
			{
				// Bad and duplicated names show a prohibition alert keyed by a localisation
				// string; a crystal shortfall opens the diamond shop instead.
				JobHelper.Push(delegate ()
				{
					ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Prohibition, "Alert_BadNickname");
				});
			}
			else if (_.Result == NicknameResult.DuplicatedNickname)
			{
				JobHelper.Push(delegate ()
				{
					ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Prohibition, "Alert_DuplicatedNickname");
				});
			}
			else if (_.Result == NicknameResult.UnderflowCrystal)
			{
				JobHelper.Push(delegate ()
				{
					ManagerBase<UIManager>.Instance.ShowDiamondShopWidget();
				});
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
			}
            // The caller's handler is queued last for every result, success or not, and only when
            // one was supplied.
            JobHelper.PushIf(ackHandler, delegate ()
            {
                ackHandler.Do(_.Result);
            });
        });
	}
	
	static public void SendAvatarGreetingChange(string newGreeting)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new AvatarGreetingChangeReq()
		{
			NewGreeting = newGreeting,
		}).Ack<AvatarGreetingChangeAck>(delegate(AvatarGreetingChangeAck a, NetJobContext context)
		{
			if (a.Result == AvatarGreetingChangeResult.Ok)
			{
				JobHelper.Push(delegate ()
				{
					// If there is no resident data, the new greeting is dropped without any
					// message.
					ResidentData d = ManagerBase<DataManager>.Instance.GetResident();
					if (d != null)
					{
						d.Greeting = newGreeting;
					}
				});
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}
	
	static public void SendAvatarPreview(long avatarId)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new AvatarPreviewReq()
		{
			AvatarId = avatarId,
		}).Ack<AvatarPreviewAck>(delegate(AvatarPreviewAck a, NetJobContext context)
		{
			// Any result other than Ok is ignored silently: no warning and no local change.
			if (a.Result == PreviewResult.Ok)
			{
				JobHelper.Push(Jobs.ApplyAvatarSocialInfo(avatarId, a.Preview));
			}
		});
	}
	
	/// <summary>
	/// Claims level rewards one level per request and calls itself again for the next level. For
	/// example, oldLevel 3 and newLevel 5 sends level 4; on Ok, the final job sees 4 &lt; 5 and
	/// queues SendLevelRewardCollect(4, 5), which sends level 5. Then 5 &lt; 5 is false, so the
	/// next tutorial starts. A result other than Ok stops the chain with no warning, and the
	/// tutorial is not started.
	/// </summary>
	static public void SendLevelRewardCollect(int oldLevel, int newLevel)
	{
		// Equal or inverted levels send nothing, which also ends the recursion.
		if (oldLevel >= newLevel)
		{
			return;
		}
		int curLevel = oldLevel + 1;
		ManagerBase<NetworkManager>.Instance.SendToTS(new LevelRewardCollectReq()
		{
			Level = (short)curLevel,
		}).Ack<LevelRewardCollectAck>(delegate(LevelRewardCollectAck a, NetJobContext context)
		{
			if (a.Result == LevelRewardCollectResult.Ok)
			{
				JobHelper.Push(delegate ()
				{
					// If the board order widget is open, the UI returns to its basic state before
					// the level-up screen is queued.
					if (ManagerBase<WidgetManager>.Instance.GetWidget<WidgetBase>("Board Order Widget") != null)
						ManagerBase<UIManager>.Instance.ChangeToBasicState();
					ManagerBase<DataManager>.Instance.GetMyAvatar().RewardLevel = curLevel;
					CylarixHubPlugin.UserLog("stat.level", curLevel.ToString(), null, null);
					CylarixHubMain.Instance.SetGameNickName(ManagerBase<DataManager>.Instance.GetMyAvatar().Nickname, curLevel);
					AppsFlyerAdapter.TraceLevelUp(oldLevel, curLevel);
                });
				// The asset change lists are gathered into one AssetArgs. It is still used for the
				// level-up deltas and the event log when empty; only the apply job is skipped
				// then.
				AssetArgs assetArgs = AssetArgs.New().Set(a.LevelChangeList).Set(a.MoneyChangeList).Set(a.BarnChangeList).Set(a.SiloChangeList).Set(a.TicketChangeList).Set(a.FurnitureChangeList).Set(a.ArtifactChangeList);
                
				JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.ApplyAssets(assetArgs));
				NonAssetArgs nassetArgs = NonAssetArgs.New().Set(a.MainQuestChangeList).Set(a.SideQuestChangeList);
				JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));
				JobHelper.PushUI(false, UIJobs.LevelUp(
					curLevel,
					DataHelper.GetCoinDelta(assetArgs.Money),
					DataHelper.GetCrystalDelta(assetArgs.Money),
					DataHelper.GetHeartDelta(assetArgs.Money),
					DataHelper.GetAcquiredItems(assetArgs.Silos, assetArgs.Barns, assetArgs.Furnitures),
					DataHelper.GetAcquiredArtifacts(assetArgs.Artifacts),
					DataHelper.GetAcquiredTickets(assetArgs.Tickets)));

				JobHelper.PushIf(a.GoalItemEventChangeList, Jobs.ApplyGoalItemEventChange(a.GoalItemEventChangeList));
				JobHelper.PushIf(a.LevelChanceShopChangeList, Jobs.ApplyLevelChanceShopChange(a.LevelChanceShopChangeList));

				JobHelper.PushIf(a.FactoryChangeList, Jobs.ApplyFactoryChange(a.FactoryChangeList));
				JobHelper.PushIf(a.FarmChangeList, Jobs.ApplyFarmChange(a.FarmChangeList));
				JobHelper.PushIf(a.LivestockChangeList, Jobs.ApplyLivestockChanges(a.LivestockChangeList));
				JobHelper.PushIf(a.TreeChangeList, Jobs.ApplyTreeChange(a.TreeChangeList));
				// The log gets both asset and non-asset args, so it reports every change this
				// level granted.
				JobHelper.Push(delegate()
				{
					ManagerBase<EventLogManager>.Instance.OnLevelChanged(curLevel, EventLogArgs.New(assetArgs, nassetArgs));
				});
				// The next-level decision is pushed last, so every apply and UI job for this level
				// is queued before the following request is sent.
				JobHelper.Push(delegate()
				{
					if (curLevel < newLevel)
					{
						// The next request is sent from a UI job, after the current level-up UI
						// job has been queued.
						JobHelper.PushUI(true, delegate()
						{
							SendLevelRewardCollect(curLevel, newLevel);
						});
					}
					else
					{
						JobHelper.PushUI(false, delegate()
						{
							ManagerBase<CutsceneManager>.Instance.StartNextTutorial();
						});
					}
				});
			}
		});
	}

	static public void SendSiteOpen(int slotId, GOAction successFun)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new SiteOpenReq()
		{
			FieldSlotRef = slotId,
		}).Ack<SiteOpenAck>(delegate(SiteOpenAck a, NetJobContext context)
		{
			// A result other than Ok queues nothing, so successFun is not called.
			if (a.Result == SiteOpenResult.Ok)
			{
				AssetArgs assetArgs = AssetArgs.New().Set(a.LevelChangeList).Set(a.BarnChangeList);
				JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.ApplyAssets(assetArgs));
				// The site change is applied unconditionally on Ok, after any level or barn
				// assets, and successFun is queued after the event log.
				JobHelper.Push(Jobs.ApplySiteChange(a.SiteChangeList));

				JobHelper.PushIf(a.AchievementChangeList, Jobs.ApplyAchievementChange(a.AchievementChangeList));
				JobHelper.Push(delegate()
				{
					ManagerBase<EventLogManager>.Instance.OnSiteOpen(slotId, assetArgs);
				});
				JobHelper.Push(successFun);
			}
		});
	}
	
	static public void SendShopItemUpdate(int buildingNo)
	{
		// Keeping the returned context in c and attaching the ack afterwards gives the same result
		// as chaining Ack onto SendToTS.
		NetJobContext c = ManagerBase<NetworkManager>.Instance.SendToTS(new ShopItemUpdateReq()
		{
			ShopNo = buildingNo,
		});
		c.Ack<ShopItemUpdateAck>(delegate(ShopItemUpdateAck a, NetJobContext context)
		{
			if (a.Result == ShopResult.Ok)
			{
				JobHelper.PushIf(a.ShopChangeList, Jobs.ApplyShopChange(a.ShopChangeList));
			}
			else if (a.Result != ShopResult.BadShopSchedule)
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	static public void SendShopItemUpdateNow(int buildingNo, int costCrystal, Action underflowCrystalHandler)
	{
		// The crystal cost the client expects is sent with the request; the server answers
		// UnderflowCrystal when the avatar cannot pay it.
		ManagerBase<NetworkManager>.Instance.SendToTS(new ShopItemUpdateNowReq()
		{
			ShopNo = buildingNo,
			CostCrystal = costCrystal,
		}).Ack<ShopItemUpdateNowAck>(delegate(ShopItemUpdateNowAck _, NetJobContext context)
		{
			if (_.Result == ShopResult.Ok)
			{
				JobHelper.PushIf(_.ShopChangeList, Jobs.ApplyShopChange(_.ShopChangeList));
				JobHelper.PushIf(_.MoneyChangeList, Jobs.ApplyAvatarMoneyChange(_.MoneyChangeList));
				JobHelper.PushIf(_.MoneyAchieveEventChangeList, Jobs.ApplyMoneyAchieveEventChanges(_.MoneyAchieveEventChangeList));

				// The log receives the money change list so it can record what the refresh cost.
				JobHelper.Push(delegate ()
				{
					ManagerBase<EventLogManager>.Instance.OnShopItemUpdateNow(buildingNo, _.MoneyChangeList);
				});
			}
			else if (_.Result == ShopResult.UnderflowCrystal)
			{
				// A crystal shortfall calls the caller's handler instead of showing the generic
				// warning.
				JobHelper.Push(underflowCrystalHandler);
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
			}
		});
	}
}
