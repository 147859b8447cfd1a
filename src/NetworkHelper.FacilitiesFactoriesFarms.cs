/*
 * Sends the player's Facebook friend, facility, factory and farm actions to the server through
 * NetworkManager.SendToTS and registers one typed Ack callback for each request. Each callback
 * branches on the ack's Result and applies nothing directly: it queues work with JobHelper.Push or
 * PushIf, first jobs that apply the server's change lists to local data and UI, then an event-log
 * action. Failure results normally queue a warning built from the result name. Some codes get
 * their own path instead, such as UnderflowCrystal and AlreadyFinishProduct, or a bad page number.
 * Continuations supplied by the caller, and the factory unlock jobs, are queued after the if/else,
 * so they are queued whatever the result was.
 */
using Core;
using System;
using System.Collections.Generic;
using UnityEngine;
using QuavaRix;
using Blueprint = QuavaRix.Blueprint;

public static partial class NetworkHelper
{
    /// <summary>
    /// Sends the checksum and the Facebook id list together. On success it stores that same
    /// checksum, captured from the parameter rather than read from the ack, on the local avatar,
    /// then refreshes the friend widget's Facebook tab.
    /// </summary>
    public static void SendFacebookFriendListUpdate(long checksum, List<long> facebookIdList)
    {
        NetJobContext ctx = ManagerBase<NetworkManager>.Instance.SendToTS(
            new FacebookFriendListUpdateReq()
            {
                Checksum = checksum,
                IdList = facebookIdList
            }
        );

        // The lambda's first parameter is the decoded ack. The context parameter is not used in
        // any callback in this class.
        ctx.Ack<FacebookFriendListUpdateAck>((a, context) =>
        {
            if (a.Result == FriendResult.Success)
            {
                // The checksum is written only on Success, so a failed update leaves the
                // previously stored checksum in place.
                JobHelper.Push(new Core.Action(() =>
                {
                    ManagerBase<DataManager>.Instance.GetMyAvatar().FacebookFriendListChecksum = checksum;
                }));

                JobHelper.Push(new Core.Action(() =>
                {
                    // The widget is looked up only when the job runs. It can be null, for example
                    // when it is not open, and then the refresh is skipped.
                    FriendWidget widget = ManagerBase<WidgetManager>.Instance.GetWidget<FriendWidget>("Friend Widget");
                    if (widget != null)
                    {
                        widget.UpdateSyncedData(Friend.TabButtonType.FacebookFriend);
                    }
                }));
            }
            else
            {
                // The warning text is the enum name of the result, for example "BadPageNo", and
                // the ack itself is passed along with it.
                JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
            }
        });
    }

    /// <summary>
    /// Collects the Facebook friend reward identified by rewardRef. On success it grants the money
    /// and ticket changes from the ack and advances the avatar's reward index.
    /// </summary>
    public static void SendFacebookFriendRewardCollect(int rewardRef)
    {
        NetJobContext ctx = ManagerBase<NetworkManager>.Instance.SendToTS(
            new FacebookFriendRewardCollectReq()
            {
                RewardRef = rewardRef
            }
        );

        ctx.Ack<FacebookFriendRewardCollectAck>((a, context) =>
        {
            if (a.Result == FriendResult.Success)
            {
                // Both lists go into one AssetArgs. The acquire job below is queued only when at
                // least one of them produced something, because PushIf receives !IsEmpty() as its
                // condition.
                AssetArgs assetArgs = AssetArgs.New()
                    .Set(a.MoneyChangeList)
                    .Set(a.TicketChangeList);

                // Apply Assets
                JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.AcquireAssets(Vector2.zero, assetArgs, false));

                // The reward index is incremented locally by one instead of being copied from the
                // ack. The GUI refresh and the event log run after it, in the same job.
                JobHelper.Push(new Core.Action(() =>
                {
                    ManagerBase<DataManager>.Instance.GetMyAvatar().FacebookFriendRewardRef++;

                    FacebookHelper.UpdateGUI();

                    // Event log
                    ManagerBase<EventLogManager>.Instance.OnFacebookFriendRewardCollect(a.MoneyChangeList, a.TicketChangeList);
                }));
            }
            else
            {
                JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
            }
        });
    }

    /// <summary>
    /// IsServerSyncing is set before the request goes out. Only the two failure branches below
    /// reset it to false. The success branch leaves it as it is in this method.
    /// </summary>
    public static void SendFacebookFriendList(short pageNo)
    {
        ManagerBase<DataManager>.Instance.GetFBFriend().IsServerSyncing = true;

        NetJobContext ctx = ManagerBase<NetworkManager>.Instance.SendToTS(
            new FacebookFriendPaperReq()
            {
                PageNo = pageNo
            }
        );
        // The callback distinguishes three outcomes: success applies the page, a bad page or
        // expiry ends syncing quietly, and any other result ends syncing with a warning.
        ctx.Ack<FacebookFriendPaperAck>((a, context) =>
        {
            if (a.Result == FriendResult.Success)
            {
                // The paper itself is the PushIf condition. Jobs.ApplyFBFriendList(a.FriendPaper)
                // is still built before PushIf runs, because C# evaluates arguments first, even
                // when the job is not queued.
                JobHelper.PushIf(a.FriendPaper, Jobs.ApplyFBFriendList(a.FriendPaper));

                JobHelper.Push(new Core.Action(() =>
                {
                    // LastPageNo is taken from the ack. It is queued after the paper job, so it is
                    // set once the page has been handed to the apply job.
                    ManagerBase<DataManager>.Instance.GetFBFriend().LastPageNo = a.LastPageNo;
                }));
            }
            else if (a.Result == FriendResult.BadPageNo
                || a.Result == FriendResult.BadExipreAt)
            {
                // BadPageNo and BadExipreAt show no warning. They only stop syncing and, if the
                // friend widget is active, tell it there is no synced data.
                JobHelper.Push(new Core.Action(() =>
                {
                    ManagerBase<DataManager>.Instance.GetFBFriend().IsServerSyncing = false;

                    if (ManagerBase<WidgetManager>.Instance.IsWidgetActive("Friend Widget"))
                    {
                        // IsWidgetActive is checked first, so GetWidget is called here only when
                        // the widget is active, unlike the null check used on the update path.
                        ManagerBase<WidgetManager>.Instance.GetWidget<FriendWidget>("Friend Widget").UpdateNoSyncedData();
                    }
                }));
            }
            else
            {
                // Any other result clears the syncing flag first, then queues the warning, so the
                // flag is already false when the warning job runs.
                JobHelper.Push(new Core.Action(() =>
                {
                    ManagerBase<DataManager>.Instance.GetFBFriend().IsServerSyncing = false;
                }));
                JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
            }
        });
    }

    /// <summary>
    /// Places a facility of type facilityRefId at pos facing dir. nextFun is queued after the
    /// result handling on every ack result.
    /// </summary>
    public static void SendFacilityAdd(
        int facilityRefId,
        GrPos pos,
        Blueprint.Direction dir,
        GOAction nextFun
    )
    {
        // The request carries only the type, position and direction. The server's
        // FacilityChangeList is what actually adds the facility to local data.
        NetJobContext ctx = ManagerBase<NetworkManager>.Instance.SendToTS(
            new FacilityAddReq()
            {
                FacilityRef = facilityRefId,
                Pos = pos,
                Direction = dir
            }
        );

        ctx.Ack<FacilityAddAck>((a, context) =>
        {
            if (a.Result == FacilityResult.Success)
            {
                // Apply FacilityChangeList
                JobHelper.PushIf(a.FacilityChangeList, Jobs.ApplyFacilityChange(a.FacilityChangeList));
                // Money changes are applied straight to the avatar here, rather than through
                // AssetArgs and AcquireAssets.
                JobHelper.PushIf(a.MoneyChangeList, Jobs.ApplyAvatarMoneyChange(a.MoneyChangeList));

                // Event log
                JobHelper.Push(new Core.Action(() =>
                {
                    // The log uses the caller's facilityRefId, because the ack lists changes
                    // rather than the type that was placed.
                    ManagerBase<EventLogManager>.Instance.OnFacilityAdd(facilityRefId, a.MoneyChangeList);
                }));
            }
            else
            {
                JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
            }

            // Queued after either branch, so the caller's continuation runs after the change jobs
            // on success and after the warning on failure.
            JobHelper.Push(nextFun);
        });
    }

    /// <summary>
    /// Moves an existing facility, identified by facilityNo, to a new position and direction. The
    /// only extra data taken from the ack is main-quest progress.
    /// </summary>
    public static void SendFacilityMove(int facilityNo, GrPos pos, Blueprint.Direction dir)
    {
        NetJobContext ctx = ManagerBase<NetworkManager>.Instance.SendToTS(
            new FacilityMoveReq()
            {
                FacilityNo = facilityNo,
                Pos = pos,
                Direction = dir
            }
        );

        ctx.Ack<FacilityMoveAck>((a, context) =>
        {
            if (a.Result == FacilityResult.Success)
            {
                // Apply FacilityChangeList
                JobHelper.PushIf(a.FacilityChangeList, Jobs.ApplyFacilityChange(a.FacilityChangeList));

                // Only the main-quest list is set. ApplyNonAssets is queued with Push, not PushIf,
                // so it is queued even if that list is empty.
                NonAssetArgs nassetArgs = NonAssetArgs.New()
                    .Set(a.MainQuestChangeList);

                JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));

                // Event log
                JobHelper.Push(new Core.Action(() =>
                {
                    // The same nassetArgs instance that was applied is handed to the event log, so
                    // the log records exactly what was applied.
                    ManagerBase<EventLogManager>.Instance.OnFacilityMove(nassetArgs);
                }));
            }
            else
            {
                JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
            }
        });
    }

    /// <summary>
    /// Finishes construction of facility facilityNo. facilityRefId is not sent; it is used only
    /// locally, for field points and the log.
    /// </summary>
    public static void SendFacilityComplete(
        int facilityNo,
        int facilityRefId,
        Core.Action ackHandler
    )
    {
        NetJobContext ctx = ManagerBase<NetworkManager>.Instance.SendToTS(
            new FacilityCompleteReq()
            {
                FacilityNo = facilityNo
            }
        );

        ctx.Ack<FacilityCompleteAck>((a, context) =>
        {
            if (a.Result == FacilityResult.Success)
            {
                // Barn changes from the ack go through ApplyAssets, with no acquire animation.
                // Only AcquireAssets takes a screen position and a flag.
                AssetArgs assetArgs = AssetArgs.New()
                    .Set(a.BarnChangeList);

                // Apply Asset s
                JobHelper.Push(Jobs.ApplyAssets(assetArgs));

                // Main and side quest lists are combined into one NonAssetArgs, so a single job
                // applies both kinds of quest progress.
                NonAssetArgs nassetArgs = NonAssetArgs.New()
                    .Set(a.MainQuestChangeList)
                    .Set(a.SideQuestChangeList);

                // Non asset 
                JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));

                // Field-point changes need the facility type, which the ack does not carry, so the
                // caller's facilityRefId is passed in.
                JobHelper.PushIf(a.FieldPointChangeList, Jobs.ApplyTownFieldPointChanges(a.FieldPointChangeList, facilityRefId));
                JobHelper.PushIf(a.FacilityChangeList, Jobs.ApplyFacilityChange(a.FacilityChangeList));

                // Event log
                JobHelper.Push(new Core.Action(() =>
                {
                    // EventLogArgs.New bundles the asset and non-asset args that were applied, so
                    // the log sees both barn and quest changes.
                    ManagerBase<EventLogManager>.Instance.OnFacilityComplete(facilityRefId, EventLogArgs.New(assetArgs, nassetArgs));
                }));
            }
            else
            {
                JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
            }

            // ackHandler is queued on every result, after the success or failure jobs.
            JobHelper.Push(ackHandler);
        });
    }

    /// <summary>
    /// Pays crystals to skip the facility timer. The caller states costCrystalSum, and the server
    /// can answer UnderflowCrystal, which goes to a separate handler.
    /// </summary>
    public static void SendFacilityTimeSkip(int facilityNo, int faclityRefID, int costCrystalSum, Core.Action ackHandler, Core.Action underflowCrystalHandler)
    {
        NetJobContext ctx = ManagerBase<NetworkManager>.Instance.SendToTS(
            new FacilityTimeSkipReq()
            {
                FacilityNo = facilityNo,
                CostCrystalSum = costCrystalSum
            }
        );
        // Here "_" is an ordinary parameter name for the ack, not a discard, so it is read below
        // like "a" in the other callbacks.
        ctx.Ack<FacilityTimeSkipAck>((_, context) =>
        {
            if (_.Result == FacilityResult.Success)
            {
                JobHelper.PushIf(_.FacilityChangeList, Jobs.ApplyFacilityChange(_.FacilityChangeList));
                JobHelper.PushIf(_.MoneyChangeList, Jobs.ApplyAvatarMoneyChange(_.MoneyChangeList));
                // The MoneyAchieveEventChangeList job is queued after the avatar money job, so the
                // event update follows the spend.
                JobHelper.PushIf(_.MoneyAchieveEventChangeList, Jobs.ApplyMoneyAchieveEventChanges(_.MoneyAchieveEventChangeList));

                // Event log
                JobHelper.Push(new Core.Action(() =>
                {
                    // The money change is logged under the FacilityTimeSkip source and tagged with
                    // the facility type. The misspelled faclityRefID parameter is the value used.
                    ManagerBase<EventLogManager>.Instance.OnMoneyChanged(EventSources.FacilityTimeSkip, EventLog.WithData(EventKeys.FacilityRef, faclityRefID), _.MoneyChangeList);
                }));
            }
            else if (_.Result == FacilityResult.UnderflowCrystal)
            {
                // UnderflowCrystal gets no warning message. The caller's handler runs instead, and
                // ackHandler is still queued after it, so both run, in that order.
                JobHelper.Push(underflowCrystalHandler);
            }
            else
            {
                JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
            }

            JobHelper.Push(ackHandler);
        });
    }

    /// <summary>
    /// Places a factory of type factoryRefId. Its flow matches SendFacilityAdd, plus
    /// money-achievement event changes, and nextFun is queued on every result.
    /// </summary>
    public static void SendFactoryAdd
    (
        int factoryRefId,
        GrPos pos,
        Blueprint.Direction dir,
        GOAction nextFun
    )
    {
        NetJobContext ctx = ManagerBase<NetworkManager>.Instance.SendToTS(
            new FactoryAddReq()
            {
                FactoryRef = factoryRefId,
                Pos = pos,
                Direction = dir
            }
        );

        ctx.Ack<FactoryAddAck>((_, context) =>
        {
            if (_.Result == FactoryResult.Success)
            {
                // Factory, money and achievement-event lists are each queued only when PushIf's
                // check on that list passes, in the order shown.
                JobHelper.PushIf(_.FactoryChangeList, Jobs.ApplyFactoryChange(_.FactoryChangeList));
                JobHelper.PushIf(_.MoneyChangeList, Jobs.ApplyAvatarMoneyChange(_.MoneyChangeList));
                JobHelper.PushIf(_.MoneyAchieveEventChangeList, Jobs.ApplyMoneyAchieveEventChanges(_.MoneyAchieveEventChangeList));

                // Event log
                JobHelper.Push(new Core.Action(() =>
                {
                    ManagerBase<EventLogManager>.Instance.OnFactoryAdd(factoryRefId, _.MoneyChangeList);
                }));
            }
            else
            {
                JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
            }

            // The continuation follows all result jobs, on both success and failure.
            JobHelper.Push(nextFun);
        });
    }

    /// <summary>
    /// Moves a factory. The long id is cast to int because the request's FactoryNo field is an int.
    /// The factory methods below do the same cast.
    /// </summary>
    public static void SendFactoryMove(long factoryId, GrPos pos, Blueprint.Direction dir)
    {
        NetJobContext ctx = ManagerBase<NetworkManager>.Instance.SendToTS(
            new FactoryMoveReq()
            {
                FactoryNo = (int)factoryId,
                Pos = pos,
                Direction = dir
            }
        );

        // Success applies only the factory change list. A move writes no event log and no quest
        // progress.
        ctx.Ack<FactoryMoveAck>((a, context) =>
        {
            if (a.Result == FactoryResult.Success)
            {
                JobHelper.PushIf(a.FactoryChangeList, Jobs.ApplyFactoryChange(a.FactoryChangeList));
            }
            else
            {
                JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
            }
        });
    }

    /// <summary>
    /// Removes a factory. factoryRefID is not sent; it only feeds the event log on success.
    /// </summary>
    public static void SendFactoryRemove(long factoryId, int factoryRefID)
    {
        NetJobContext ctx = ManagerBase<NetworkManager>.Instance.SendToTS(
            new FactoryRemoveReq()
            {
                FactoryNo = (int)factoryId
            }
        );

        ctx.Ack<FactoryRemoveAck>((a, context) =>
        {
            if (a.Result == FactoryResult.Success)
            {
                JobHelper.PushIf(a.FactoryChangeList, Jobs.ApplyFactoryChange(a.FactoryChangeList));

                // Event log
                JobHelper.Push(new Core.Action(() =>
                {
                    ManagerBase<EventLogManager>.Instance.OnFactoryRemove(factoryRefID);
                }));
            }
            else
            {
                JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
            }
        });
    }

    /// <summary>
    /// Finishes building a factory. Only the id is sent, and the ack supplies the quest, factory
    /// and achievement changes.
    /// </summary>
    public static void SendFactoryComplete(
        long factoryId,
        Core.Action ackHandler
    )
    {
        NetJobContext ctx = ManagerBase<NetworkManager>.Instance.SendToTS(
            new FactoryCompleteReq()
            {
                FactoryNo = (int)factoryId
            }
        );

        ctx.Ack<FactoryCompleteAck>((a, context) =>
        {
            if (a.Result == FactoryResult.Success)
            {
                // Quest progress is applied before the factory change list, following the order of
                // the Push calls.
                NonAssetArgs nassetArgs = NonAssetArgs.New()
                    .Set(a.MainQuestChangeList)
                    .Set(a.SideQuestChangeList);

                JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));

                // Apply FactoryChangeList
                JobHelper.PushIf(a.FactoryChangeList, Jobs.ApplyFactoryChange(a.FactoryChangeList));

                // Apply AchievementChangeList
                JobHelper.PushIf(a.AchievementChangeList, Jobs.ApplyAchievementChange(a.AchievementChangeList));

                // Event log
                JobHelper.Push(new Core.Action(() =>
                {
                    ManagerBase<EventLogManager>.Instance.OnFactoryComplete(nassetArgs);
                }));
            }
            else
            {
                JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
            }

            // ackHandler is queued after either branch.
            JobHelper.Push(ackHandler);
        });
    }

    /// <summary>
    /// Finishes a factory immediately for crystals. Unlike the time-skip paths, money here goes
    /// through AssetArgs and ApplyAssets, so it is also part of the logged EventLogArgs.
    /// </summary>
    public static void SendFactoryCompleteNow(long factoryId, int factoryRefID, int costCrystalSum, Core.Action ackHandler, Core.Action underflowCrystalHandler)
    {
        NetJobContext ctx = ManagerBase<NetworkManager>.Instance.SendToTS(
            new FactoryCompleteNowReq()
            {
                FactoryNo = (int)factoryId,
                CostCrystalSum = costCrystalSum
            }
        );

        ctx.Ack<FactoryCompleteNowAck>((a, context) =>
        {
            if (a.Result == FactoryResult.Success)
            {
                // Only the money list is set, and ApplyAssets is queued even if that list is
                // empty.
                AssetArgs assetArgs = AssetArgs.New()
                    .Set(a.MoneyChangeList);

                // Apply Asset s
                JobHelper.Push(Jobs.ApplyAssets(assetArgs));

                NonAssetArgs nassetArgs = NonAssetArgs.New()
                    .Set(a.MainQuestChangeList)
                    .Set(a.SideQuestChangeList);
                
                // Non asset 
                JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));

                // Apply FactoryChangeList
                JobHelper.PushIf(a.FactoryChangeList, Jobs.ApplyFactoryChange(a.FactoryChangeList));

                // Apply AchievementChangeList
                JobHelper.PushIf(a.AchievementChangeList, Jobs.ApplyAchievementChange(a.AchievementChangeList));

                // Money-achievement events come last among the success jobs, after the money,
                // quest, factory and achievement changes.
                JobHelper.PushIf(a.MoneyAchieveEventChangeList, Jobs.ApplyMoneyAchieveEventChanges(a.MoneyAchieveEventChangeList));

                // Event log
                JobHelper.Push(new Core.Action(() =>
                {
                    ManagerBase<EventLogManager>.Instance.OnFactoryCompleteNow(factoryRefID, EventLogArgs.New(assetArgs, nassetArgs));
                }));
            }
            else if (a.Result == FactoryResult.UnderflowCrystal)
            {
                // UnderflowCrystal goes to the caller's handler with no warning, and ackHandler
                // still follows.
                JobHelper.Push(underflowCrystalHandler);
            }
            else
            {
                JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
            }

            JobHelper.Push(ackHandler);
        });
    }

    /// <summary>
    /// Buys more capacity for a factory with crystals. The capacity applied locally is the one the
    /// ack returns, not the requested argument.
    /// </summary>
    public static void SendFactoryCapacityUpgrade(long factoryId, int factoryRefID, short capacity, Core.Action underflowCrystalHandler)
    {
        NetJobContext ctx = ManagerBase<NetworkManager>.Instance.SendToTS(
            new FactoryCapacityUpgradeReq()
            {
                FactoryNo = (int)factoryId,
                Capacity = capacity
            }
        );
        ctx.Ack<FactoryCapacityUpgradeAck>((_, context) =>
        {
            if (_.Result == FactoryResult.Success)
            {
                // factoryId is passed as a long here. Only the request field was narrowed to int.
                JobHelper.Push(Jobs.ApplyFactoryCapaUpgrade(factoryId, _.Capacity));

                JobHelper.PushIf(_.MoneyAchieveEventChangeList, Jobs.ApplyMoneyAchieveEventChanges(_.MoneyAchieveEventChangeList));
                JobHelper.PushIf(_.MoneyChangeList, Jobs.ApplyAvatarMoneyChange(_.MoneyChangeList));

                // Event log
                JobHelper.Push(new Core.Action(() =>
                {
                    ManagerBase<EventLogManager>.Instance.OnFactoryCapacityUpgrade(factoryRefID, _.MoneyChangeList);
                }));
            }
            else if (_.Result == FactoryResult.UnderflowCrystal)
            {
                JobHelper.Push(underflowCrystalHandler);
            }
            else
            {
                JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
            }
            
            // Releases the factory lock after any result. No lock is taken in this method, so it
            // releases a lock set before the call.
            JobHelper.Push(new Core.Action(() =>
            {
                FactoryData factory = ManagerBase<DataManager>.Instance.GetFactory(factoryId);
                factory.Lock(false);
            }));
        });
    }

    /// <summary>
    /// Queues one product of item itemRefId in a factory. The lock is released afterwards on every
    /// result.
    /// </summary>
    public static void SendFactoryProductAdd(long factoryId, int factoryRefID, int itemRefId)
    {
        NetJobContext ctx = ManagerBase<NetworkManager>.Instance.SendToTS(
            new FactoryProductAddReq()
            {
                FactoryNo = (int)factoryId,
                ItemRef = itemRefId
            }
        );
        ctx.Ack<FactoryProductAddAck>((a, context) =>
        {
            if (a.Result == FactoryResult.Success)
            {
                // Silo and barn changes from the ack are applied together through ApplyAssets,
                // before the product job.
                AssetArgs assetArgs = AssetArgs.New()
                    .Set(a.SiloChangeList)
                    .Set(a.BarnChangeList);

                // Apply Asset s
                JobHelper.Push(Jobs.ApplyAssets(assetArgs));

                // The whole ack is handed to ApplyFactoryProductAdd, together with the factory id
                // and item type.
                JobHelper.Push(Jobs.ApplyFactoryProductAdd(a, factoryId, itemRefId));

                NonAssetArgs nassetArgs = NonAssetArgs.New()
                    .Set(a.MainQuestChangeList);

                // Non asset 
                JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));

                // Event log
                JobHelper.Push(new Core.Action(() =>
                {
                    ManagerBase<EventLogManager>.Instance.OnFactoryProductAdd(EventLogArgs.New(assetArgs, nassetArgs));
                }));
            }
            else
            {
                JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
            }
            
            // Unlock runs on every outcome, after the success jobs or the warning.
            JobHelper.Push(new Core.Action(() =>
            {
                FactoryData factory = ManagerBase<DataManager>.Instance.GetFactory(factoryId);
                factory.Lock(false);
            }));
        });
    }

    /// <summary>
    /// Collects finished products from a factory. Before sending, each product id is added to the
    /// factory product data's Locks list. The same list object is sent and is also used later to
    /// remove those locks.
    /// </summary>
    public static void SendFactoryProductCollect(AssetBasketData assetBasket, long factoryId, int factoryRefID, List<long> factoryProductIdList, Dictionary<int, int> productQtys)
    {
        FactoryProductData productData = ManagerBase<DataManager>.Instance.GetFactoryProduct(factoryId);
        // Locks are added before the request is sent, so the products are already marked while the
        // ack is pending.
        productData.Locks.AddRange(factoryProductIdList);

        NetJobContext ctx = ManagerBase<NetworkManager>.Instance.SendToTS(
            new FactoryProductCollectReq()
            {
                FactoryNo = (int)factoryId,
                ProductNoList = factoryProductIdList,
            }
        );
        ctx.Ack<FactoryProductCollectAck>((a, context) =>
        {
            if (a.Result == FactoryResult.Success)
            {
                // Apply Bingo AssetChangeList
                JobHelper.PushIf(a.BingoChangeList, Jobs.ApplyBingoChange(a.BingoChangeList));

                // The caller's assetBasket is merged with the server's level, silo, barn and skill
                // changes. One AcquireAssets job is queued only if the merged args are not empty,
                // and this path passes true as the flag.
                AssetArgs assetArgs = AssetArgs.New()
                    .Set(assetBasket)
                    .Set(a.LevelChangeList)
                    .Set(a.SiloChangeList)
                    .Set(a.BarnChangeList)
                    .Set(a.SkillChangeList);

                JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.AcquireAssets(Vector2.zero, assetArgs, true));

                NonAssetArgs nassetArgs = NonAssetArgs.New()
                    .Set(a.MainQuestChangeList);

                // Non asset 
                JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));

                // Apply FactoryChangeList
                JobHelper.PushIf(a.FactoryChangeList, Jobs.ApplyFactoryChange(a.FactoryChangeList));

                // Apply AchievementChangeList
                JobHelper.PushIf(a.AchievementChangeList, Jobs.ApplyAchievementChange(a.AchievementChangeList));

                // Apply GoalItemEventChangeList
                JobHelper.PushIf(a.GoalItemEventChangeList, Jobs.ApplyGoalItemEventChange(a.GoalItemEventChangeList));

                // Apply GoalAchieveEventChangeList
                JobHelper.PushIf(a.GoalAchieveEventChangeList, Jobs.ApplyGoalAchieveEventChange(a.GoalAchieveEventChangeList));

                // The collect job is queued after every change-list job, so the products are
                // removed locally after the rewards and event progress are applied.
                JobHelper.Push(Jobs.ApplyFactoryProductCollect(factoryId, factoryProductIdList));

                // Event log
                JobHelper.Push(new Core.Action(() =>
                {
                    ManagerBase<EventLogManager>.Instance.OnFactoryProductCollect(EventLogArgs.New(assetArgs, nassetArgs));
                }));
            }
            else
            {
                // On failure the collect-fail job is queued before the warning.
                JobHelper.Push(Jobs.ApplyFactoryProductCollectFail(factoryId));
                JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
            }

            JobHelper.Push(new Core.Action(() =>
            {
                // The captured productData variable is reassigned from a fresh lookup, so the job
                // uses whatever product data exists when it runs.
                productData = ManagerBase<DataManager>.Instance.GetFactoryProduct(factoryId);

                // Each id is removed once. List.Remove drops only the first match: if Locks is [5,
                // 5, 7] because two collects both locked 5, this call removes one 5 and the 7,
                // leaving [5].
                factoryProductIdList.ForEach(factoryProductId => 
                {
                    productData.Locks.Remove(factoryProductId);
                });

                // The factory itself is unlocked after the product locks are cleared, on every
                // result.
                FactoryData factory = ManagerBase<DataManager>.Instance.GetFactory(factoryId);
                factory.Lock(false);
            }));
        });
    }

    /// <summary>
    /// Uses a ticket to skip one product's timer. nextFun receives true on success and false on
    /// AlreadyFinishProduct. Any other result shows a warning and does not call nextFun.
    /// </summary>
    public static void SendFactoryProductTimeSkip(long factoryId, int factoryRefId, long productId, int ticketRef, GOAction<bool> nextFun)
    {
        NetJobContext ctx = ManagerBase<NetworkManager>.Instance.SendToTS(
            new FactoryProductTimeSkipReq()
            {
                FactoryNo = (int)factoryId,
                ProductNo = productId,
                TicketRef = ticketRef
            }
        );
        ctx.Ack<FactoryProductTimeSkipAck>((a, context) =>
        {
            if (a.Result == FactoryResult.Success)
            {
                // Ticket
                AssetArgs assetArgs = AssetArgs.New()
                    .Set(a.TicketChangeList);
                // The ticket change is applied before the product skip job.
                JobHelper.Push(Jobs.ApplyAssets(assetArgs));

                JobHelper.Push(Jobs.ApplyFactoryProductTimeSkip(a, factoryId, productId));

                JobHelper.Push(new Core.Action(() =>
                {
                    // Wrapped in a Core.Action so the callback runs in job order, after the skip
                    // has been applied.
                    nextFun.Do(true);
                }));

                // Event log
                JobHelper.Push(new Core.Action(() =>
                {
                    ManagerBase<EventLogManager>.Instance.OnFactoryProductTimeSkip(factoryRefId, assetArgs);
                }));
            }
            else if (a.Result == FactoryResult.AlreadyFinishProduct)
            {
                JobHelper.Push(new Core.Action(() =>
                {
                    // AlreadyFinishProduct is not treated as an error: no warning, just false to
                    // the caller.
                    nextFun.Do(false);
                }));
            }
            else
            {
                JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
            }

            // The factory is unlocked in every branch, including the one where nextFun is never
            // called.
            JobHelper.Push(new Core.Action(() =>
            {
                FactoryData factory = ManagerBase<DataManager>.Instance.GetFactory(factoryId);
                factory.Lock(false);
            }));
        });
    }

    /// <summary>
    /// Finishes one product immediately for crystals. UnderflowCrystal goes to the caller's
    /// handler, and the factory is unlocked afterwards in every case.
    /// </summary>
    public static void SendFactoryProductFinishNow(long factoryId, int factoryRefID, long productId, int costCrystalSum, Core.Action underflowCrystalHandler)
    {
        NetJobContext ctx = ManagerBase<NetworkManager>.Instance.SendToTS(
            new FactoryProductFinishNowReq()
            {
                FactoryNo = (int)factoryId,
                ProductNo = productId,
                CostCrystalSum = costCrystalSum
            }
        );
        ctx.Ack<FactoryProductFinishNowAck>((_, context) =>
        {
            if (_.Result == FactoryResult.Success)
            {
                // The product job gets the whole ack, and the money and event lists are queued
                // after it.
                JobHelper.Push(Jobs.ApplyFactoryProductFinishNow(_, factoryId, productId));

                JobHelper.PushIf(_.MoneyAchieveEventChangeList, Jobs.ApplyMoneyAchieveEventChanges(_.MoneyAchieveEventChangeList));
                JobHelper.PushIf(_.MoneyChangeList, Jobs.ApplyAvatarMoneyChange(_.MoneyChangeList));

                // Event log
                JobHelper.Push(new Core.Action(() =>
                {
                    // Logged under FactoryProductFinishNow and tagged with the factory type, using
                    // the money list from the ack.
                    ManagerBase<EventLogManager>.Instance.OnMoneyChanged(EventSources.FactoryProductFinishNow, EventLog.WithData(EventKeys.FactoryRef, factoryRefID), _.MoneyChangeList);
                }));
            }
            else if (_.Result == FactoryResult.UnderflowCrystal)
            {
                JobHelper.Push(underflowCrystalHandler);
            }
            else
            {
                JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
            }

            JobHelper.Push(new Core.Action(() =>
            {
                FactoryData factory = ManagerBase<DataManager>.Instance.GetFactory(factoryId);
                factory.Lock(false);
            }));
        });
    }

    /// <summary>
    /// Places a farm of type farmRefId at pos. No direction is sent, unlike facilities and
    /// factories, and nextFun follows on every result.
    /// </summary>
    public static void SendFarmAdd(int farmRefId, GrPos pos, GOAction nextFun)
    {
        NetJobContext ctx = ManagerBase<NetworkManager>.Instance.SendToTS(
            new FarmAddReq()
            {
                FarmRef = farmRefId,
                Pos = pos,
            }
        );

        ctx.Ack<FarmAddAck>((a, context) =>
        {
            if (a.Result == FarmResult.Success)
            {
                // Money changes go through ApplyAssets, so they are included in the EventLogArgs
                // passed to OnFarmAdd.
                AssetArgs assetArgs = AssetArgs.New()
                    .Set(a.MoneyChangeList);

                // Apply Asset s
                JobHelper.Push(Jobs.ApplyAssets(assetArgs));

                NonAssetArgs nassetArgs = NonAssetArgs.New()
                    .Set(a.MainQuestChangeList);

                // Non asset 
                JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));

                // Apply FarmChangeList
                JobHelper.PushIf(a.FarmChangeList, Jobs.ApplyFarmChange(a.FarmChangeList));

                // Apply AchievementChangeList
                JobHelper.PushIf(a.AchievementChangeList, Jobs.ApplyAchievementChange(a.AchievementChangeList));

                // Event log
                JobHelper.Push(new Core.Action(() =>
                {
                    ManagerBase<EventLogManager>.Instance.OnFarmAdd(EventLogArgs.New(assetArgs, nassetArgs));
                }));
            }
            else
            {
                JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
            }

            // Queued on every result, after the result jobs.
            JobHelper.Push(nextFun);
        });
    }

    /// <summary>
    /// Moves a farm. Success applies only the farm change list. There is no event log and no quest
    /// progress.
    /// </summary>
    public static void SendFarmMove(int farmNo, GrPos pos)
    {
        NetJobContext ctx = ManagerBase<NetworkManager>.Instance.SendToTS(
            new FarmMoveReq()
            {
                FarmNo = farmNo,
                Pos = pos
            }
        );

        ctx.Ack<FarmMoveAck>((a, context) =>
        {
            if (a.Result == FarmResult.Success)
            {
                // Apply FarmChangeList
                JobHelper.PushIf(a.FarmChangeList, Jobs.ApplyFarmChange(a.FarmChangeList));
            }
            else
            {
                JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
            }
        });
    }

    /// <summary>
    /// Removes a farm. OnFarmRemove takes no arguments, so the log does not record which farm was
    /// removed.
    /// </summary>
    public static void SendFarmRemove(int farmNo)
    {
        NetJobContext ctx = ManagerBase<NetworkManager>.Instance.SendToTS(
            new FarmRemoveReq()
            {
                FarmNo = farmNo
            }
        );

        ctx.Ack<FarmRemoveAck>((a, context) =>
        {
            if (a.Result == FarmResult.Success)
            {
                // Apply FarmChangeList
                JobHelper.PushIf(a.FarmChangeList, Jobs.ApplyFarmChange(a.FarmChangeList));

                // Event log
                JobHelper.Push(new Core.Action(() =>
                {
                    ManagerBase<EventLogManager>.Instance.OnFarmRemove();
                }));
            }
            else
            {
                JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
            }
        });
    }

    /// <summary>
    /// Plants crop cropRefID on every farm number in targetList with one request. ackHandler is
    /// optional and receives the raw FarmResult, including failures.
    /// </summary>
    public static void SendFarmCropAdd(AssetBasketData assetBasket, int cropRefID, List<int> targetList, Core.Action<FarmResult> ackHandler)
    {
        NetJobContext ctx = ManagerBase<NetworkManager>.Instance.SendToTS(
            new FarmCropAddReq()
            {
                CropRef = cropRefID,
                FarmNoList = targetList
            }
        );
        ctx.Ack<FarmCropAddAck>((_, context) =>
        {
            if (_.Result == FarmResult.Success)
            {
                JobHelper.PushIf(_.FarmChangeList, Jobs.ApplyFarmChange(_.FarmChangeList));

                // Apply Asset s
                AssetArgs assetArgs = AssetArgs.New()
                    .Set(assetBasket)                    
                    .Set(_.SiloChangeList)
                    .Set(_.BarnChangeList);

                // The caller's assetBasket is merged with the silo and barn changes. AcquireAssets
                // is queued only if the merged args are not empty, with false as the flag here.
                JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.AcquireAssets(Vector2.zero, assetArgs, false));

                NonAssetArgs nassetArgs = NonAssetArgs.New()
                    .Set(_.MainQuestChangeList);
                
                // Non asset 
                JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));

                // Event log
                JobHelper.Push(new Core.Action(() =>
                {
                    ManagerBase<EventLogManager>.Instance.OnFarmCropAdd(EventLogArgs.New(assetArgs, nassetArgs));
                }));
            }
            else
            {
                JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
            }

            // A null ackHandler is skipped. Otherwise it is queued after the result jobs, so on
            // failure it runs after the warning.
            if (ackHandler != null)
            {
                JobHelper.Push(new Core.Action(() =>
                {
                    ackHandler(_.Result);
                }));
            }
        });
    }
}
