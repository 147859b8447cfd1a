/*
 * Sends client requests to the game server and handles each typed reply through
 * NetworkManager.SendToTS(...).Ack<T>. The requests cover the pond fishing contest, fishing grade
 * rewards, rose tickets and posies, main, side and event quests, and fixed NPC orders. Each Ack
 * callback checks the reply's Result enum. On Ok it queues follow-up work on JobHelper: applying
 * change lists, showing acquire effects, updating DataManager or QuestManager state, and logging
 * through EventLogManager. Most other results become a queued WarningMessage. The quest methods
 * lock quest data before sending, and a job queued last in the callback clears the lock and sets
 * QuestManager.isUpdated.
 */
using QuavaRix;
using UnityEngine;

/// <summary>
/// 네트워크 통신 추가 작업을 지원하는 헬퍼. 
/// </summary>
public static partial class NetworkHelper
{
    #region 월척낚시대회
    /// <summary>
    /// Joins the pond fishing contest. On Ok it queues the main quest changes, then the contest,
    /// fishing and bingo change lists, then a join log entry; any other result becomes a warning.
    /// </summary>
    public static void SendPondFishingContestJoin()
    {
        // Read before sending and captured by the callback, so the log entry names the resident
        // who sent the request, whatever the data holds when the ack arrives.
        var residentID = ManagerBase<DataManager>.Instance.GetResident().ID;

        ManagerBase<NetworkManager>.Instance
            .SendToTS(new PondFishingContestJoinReq())
            .Ack<PondFishingContestJoinAck>((a, context) =>
            {
                if (a.Result == PondFishingContestResult.Ok)
                {
                    // The same NonAssetArgs instance is applied here and later handed to the log
                    // job, so the log records exactly the main quest changes from this reply.
                    var nassetArgs = NonAssetArgs.New().Set(a.MainQuestChangeList);
                    JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));
                    // For each PushIf the change list itself is the first argument, gating the job
                    // that applies that list.
                    JobHelper.PushIf(a.PondFishingContestChangeList, Jobs.ApplyPondFishingContestChange(a.PondFishingContestChangeList));
                    JobHelper.PushIf(a.PondFishingChangeList, Jobs.ApplyPondFishingChanges(a.PondFishingChangeList)); 
                    JobHelper.PushIf(a.BingoChangeList, Jobs.ApplyBingoChange(a.BingoChangeList));
                    // The log job is queued after all the apply jobs of this reply.
                    JobHelper.Push(() =>
                    {
                        ManagerBase<EventLogManager>.Instance.OnPondFishingContestJoin(residentID, nassetArgs);
                    });
                }
                else
                {
                    // Any non-Ok result is shown as a warning built from the enum name, with the
                    // whole ack passed along.
                    JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
                }
            });
    }

    /// <summary>
    /// Asks for the player's contest reward. An Ok reply with a Reward sets the town to HasReward,
    /// stores the reward and shows it. An Ok reply with a null Reward sets the town to NotJoined.
    /// Other results become a warning.
    /// </summary>
    public static void SendPondFishingContestRewardInfo()
    {
        ManagerBase<NetworkManager>.Instance
            .SendToTS(new PondFishingContestRewardInfoReq())
            .Ack<PondFishingContestRewardInfoAck>((a, context) =>
            {
                if (a.Result == PondFishingContestResult.Ok)
                {
                    // A null Reward on an Ok result means nothing to collect, so the else branch
                    // resets the join state instead of storing anything.
                    if (a.Reward != null)
                    {
                        JobHelper.Push(() =>
                        {
                            // State and reward are written inside a queued job rather than
                            // directly in the callback, so they change in job order with the other
                            // queued work.
                            ManagerBase<DataManager>.Instance.GetTown().FishingContestJoinState = TownData.PondFishingContestJoinState.HasReward;
                            ManagerBase<DataManager>.Instance.GetTown().FishingContestReward = a.Reward;
                            JobHelper.Push(Jobs.ApplyPondFishingActionCue());

                            // If the widget is already showing, it refreshes its reward info in
                            // place. Otherwise a UI job switches the view to it. The widget name
                            // string must match in all three calls.
                            if (ManagerBase<WidgetManager>.Instance.IsWidgetActive("Pond Fishing Widget"))
                            {
                                ManagerBase<WidgetManager>.Instance.GetWidget<PondFishingWidget>("Pond Fishing Widget").UpdateRewardInfo();
                            }
                            else
                            {
                                JobHelper.PushUI(false, () =>
                                {
                                    ManagerBase<UIManager>.Instance.ChangeToGUIView("Pond Fishing Widget");
                                });
                            }
                        });
                    }
                    else
                    {
                        JobHelper.Push(() =>
                        {
                            ManagerBase<DataManager>.Instance.GetTown().FishingContestJoinState = TownData.PondFishingContestJoinState.NotJoined;
                        });
                    }
                }
                else
                {
                    JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
                }
            });
    }

    /// <summary>
    /// Collects the stored contest reward. On Ok it resets the join state, shows level and fame
    /// gains, applies fishing changes and the action cue, and logs the rank that was collected.
    /// </summary>
    public static void SendPondFishingContestRewardCollect(CharacterBase playerCharacter)
    {
        var residentID = ManagerBase<DataManager>.Instance.GetResident().ID;
        // FishingContestReward must already be set, for example by the HasReward path of
        // SendPondFishingContestRewardInfo. If it is null, reading Rank throws
        // NullReferenceException here and no request is sent.
        var rank = ManagerBase<DataManager>.Instance.GetTown().FishingContestReward.Rank;

        ManagerBase<NetworkManager>.Instance
            .SendToTS(new PondFishingContestRewardCollectReq())
            .Ack<PondFishingContestRewardCollectAck>((a, context) =>
            {
                if (a.Result == PondFishingContestResult.Ok)
                {
                    // Only the join state is reset; the stored FishingContestReward object is left
                    // in place.
                    JobHelper.Push(()=>
                    {
                        ManagerBase<DataManager>.Instance.GetTown().FishingContestJoinState = TownData.PondFishingContestJoinState.NotJoined;
                    });

                    // Level and fame changes are merged into one AssetArgs, and the acquire effect
                    // is queued only when at least one of them is non-empty.
                    var assetArgs = AssetArgs.New()
                        .Set(a.LevelChangeList)
                        .Set(a.FameChangeList);
                    JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.AcquireAssets(Vector2.zero, assetArgs, false));
                    JobHelper.PushIf(a.AvatarFishingChangeList, Jobs.ApplyFishingChanges(a.AvatarFishingChangeList));
                    JobHelper.Push(Jobs.ApplyPondFishingActionCue());
                    JobHelper.Push(() =>
                    {
                        // rank was captured before sending, so the log reports the rank held at
                        // collect time, and assetArgs is the same instance shown to the player.
                        ManagerBase<EventLogManager>.Instance.OnPondFishingContestRewardCollect(residentID, rank, assetArgs);
                    });
                }
                else
                {
                    JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
                }
            });
    }

    /// <summary>
    /// Starts one fishing play. On Ok, fishingHandler receives the FishRef and FishSize chosen by
    /// the server, followed by the action cue. On every failure cancelHandler is queued so the
    /// caller learns the play did not start.
    /// </summary>
    public static void SendPondFishingPlayBegin(int sizeUpHit, GOAction<int, int> fishingHandler, GOAction cancelHandler)
    {
        ManagerBase<NetworkManager>.Instance
            .SendToTS(new PondFishingPlayBeginReq())
            .Ack<PondFishingPlayBeginAck>((a, context) =>
            {
                if (a.Result == PondFishingContestResult.Ok)
                {
                    // The handler is called with the server's fish values, not with any value the
                    // client chose.
                    JobHelper.PushIf(fishingHandler, () =>
                    {
                        fishingHandler.Do(a.FishRef, a.FishSize);
                    });
                    JobHelper.Push(Jobs.ApplyPondFishingActionCue());
                }
                else
                {
                    // NotOpened is handled silently: no warning is shown, but cancelHandler still
                    // runs.
                    if (a.Result != PondFishingContestResult.NotOpened)
                        JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
                    JobHelper.Push(cancelHandler);
                }
            });
    }

    /// <summary>
    /// Reports a caught fish with PlayResult.Catch, sending the fish ref, size, play time and
    /// ticket ref. Ticket changes are applied before the result is checked. An Ok reply then
    /// applies contest changes and logs the play.
    /// </summary>
    public static void SendPondFishingPlayEnd(int fishRef, int fishSize, int playTimeMS, short lineTension, int ticketRef = 0)
    {
        var residentID = ManagerBase<DataManager>.Instance.GetResident().ID;
        
        ManagerBase<NetworkManager>.Instance
            .SendToTS(new PondFishingPlayEndReq
            {
                FishRef = fishRef,
                FishSize = fishSize,
                PlayTimeSec = playTimeMS,
                PlayResult = PondFishingPlayResult.Catch,
                TicketRef = ticketRef
            })
            .Ack<PondFishingPlayEndAck>((a, context) =>
            {
                // Ticket changes are applied on every reply, including failures, because this step
                // sits before the Result check.
                var assetArgs = AssetArgs.New()
                    .Set(a.TicketChangeList);
                JobHelper.Push(Jobs.ApplyAssets(assetArgs));
                
                // On Ok the play is logged with 1 as the fourth argument;
                // SendPondFishingPlayMissed passes 0 in the same position.
                if (a.Result == PondFishingContestResult.Ok)
                {
                    JobHelper.PushIf(a.PondFishingContestChangeList,
                        Jobs.ApplyPondFishingContestChange(a.PondFishingContestChangeList));
                    JobHelper.Push(() =>
                    {
                        ManagerBase<EventLogManager>.Instance.OnPondFishingPlay(residentID, fishRef, fishSize, 1, assetArgs);
                    });
                }
                else if (a.Result != PondFishingContestResult.NotOpened && a.Result != PondFishingContestResult.BadPlayTime)
                {
                    // NotOpened and BadPlayTime produce no warning. For those results only the
                    // ticket changes above take effect.
                    JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
                }
            });
    }
    
    /// <summary>
    /// Reports a missed fish with the same request type, but with PlayResult.Miss. It applies
    /// ticket changes on every reply like the catch path, but on Ok it applies no contest change
    /// list and only logs.
    /// </summary>
    public static void SendPondFishingPlayMissed(int fishRef, int fishSize, int playTimeMS, short lineTension, int ticketRef = 0)
    {
        var residentID = ManagerBase<DataManager>.Instance.GetResident().ID;
        
        ManagerBase<NetworkManager>.Instance
            .SendToTS(new PondFishingPlayEndReq
            {
                FishRef = fishRef,
                FishSize = fishSize,
                PlayTimeSec = playTimeMS,
                PlayResult = PondFishingPlayResult.Miss,
                TicketRef = ticketRef
            })
            .Ack<PondFishingPlayEndAck>((a, context) =>
            {
                var assetArgs = AssetArgs.New()
                    .Set(a.TicketChangeList);
                JobHelper.Push(Jobs.ApplyAssets(assetArgs));
                
                if (a.Result == PondFishingContestResult.Ok)
                {
                    JobHelper.Push(() =>
                    {
                        // 0 here marks the miss, where the catch path passes 1.
                        ManagerBase<EventLogManager>.Instance.OnPondFishingPlay(residentID, fishRef, fishSize, 0, assetArgs);
                    });
                }
                else if (a.Result != PondFishingContestResult.NotOpened && a.Result != PondFishingContestResult.BadPlayTime)
                {
                    JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
                }
            });
    }

    /// <summary>
    /// Buys fishing tokens, sending the crystal cost given by the caller. On Ok it applies fishing,
    /// money and money-achievement changes and logs the money change under the
    /// PondFishingTokenAddNow source; other results become a warning.
    /// </summary>
    public static void SendPondFishingTokenAdd(int crystals)
    {
        // The sender is held in c and the Ack is attached in a separate statement; the chain is
        // the same as in the other methods.
        var c = ManagerBase<NetworkManager>.Instance
            .SendToTS(new PondFishingTokenAddNowReq { CostCrystal = crystals });

        c.Ack<PondFishingTokenAddNowAck>((a, context) =>
        {
            if (a.Result == PondFishingContestResult.Ok)
            {
                JobHelper.PushIf(a.PondFishingChangeList, Jobs.ApplyPondFishingChanges(a.PondFishingChangeList));
                JobHelper.PushIf(a.MoneyChangeList, Jobs.ApplyAvatarMoneyChange(a.MoneyChangeList));
                JobHelper.PushIf(a.MoneyAchieveEventChangeList, Jobs.ApplyMoneyAchieveEventChanges(a.MoneyAchieveEventChangeList));
                JobHelper.Push(() =>
                {
                    // The log reads a.MoneyChangeList straight from the reply rather than from an
                    // AssetArgs.
                    ManagerBase<EventLogManager>.Instance.OnMoneyChanged(EventSources.PondFishingTokenAddNow, a.MoneyChangeList);
                });
            }
            else
            {
                JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
            }
        });
    }
    #endregion

    #region 물고기 낚시 얼티밋
    /// <summary>
    /// Collects the fishing grade reward. position places the ticket acquire effect. The reply
    /// parameter is named _ and is used as the ack throughout.
    /// </summary>
    public static void SendPondFishingGradeReward(UnityEngine.Vector2 position)
    {
        ManagerBase<NetworkManager>.Instance
            .SendToTS(new FishingGradeRewardCollectReq())
            .Ack<FishingGradeRewardCollectAck>((_, context) =>
            {
                if (_.Result == FishingResult.Ok)
                {
                    JobHelper.PushIf(_.AvatarFishingChangeList, Jobs.ApplyFishingChanges(_.AvatarFishingChangeList));
                    JobHelper.PushIf(_.TicketChangeList, Jobs.AcquireAssets(position, AssetArgs.New().Set(_.TicketChangeList), false));  // "별조각 획득" 엔티티 표기.
                    JobHelper.Push(() =>
                    {
                        // The log job is not gated by the ticket list the way the acquire job is,
                        // so it is queued on every Ok reply.
                        ManagerBase<EventLogManager>.Instance.OnTicketChanged(EventSources.FishingGradeRewardCollect, _.TicketChangeList);
                    });
                }
                else
                {
                    JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
                }
            });
    }
    #endregion

    #region 장미 티켓 장터
    /// <summary>
    /// Buys from the rose ticket shop using the given shop ref. On Ok it shows the ticket and money
    /// gains, applies money-achievement changes and logs the purchase. The optional ackHandler
    /// receives the result of every reply.
    /// </summary>
    public static void SendRoseTicketBuy(int roseTicketBuyRef, Core.Action<PosyResult> ackHandler = null)
    {
        ManagerBase<NetworkManager>.Instance
            .SendToTS(new RoseTicketBuyReq { RoseTicketShopRef = roseTicketBuyRef})
            .Ack<RoseTicketBuyAck>((_, context) =>
            {
                if (_.Result == PosyResult.Ok)
                {
                    // Ticket and money changes share one AssetArgs, used both for the acquire
                    // effect and for the log.
                    var assetArgs = AssetArgs.New().Set(_.TicketChangeList).Set(_.MoneyChangeList);
                    JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.AcquireAssets(Vector2.zero, assetArgs, false)); // "아이템 획득" 엔티티 표기.
                    JobHelper.PushIf(_.MoneyAchieveEventChangeList, Jobs.ApplyMoneyAchieveEventChanges(_.MoneyAchieveEventChangeList));
                    JobHelper.Push(() =>
                    {
                        ManagerBase<EventLogManager>.Instance.OnRoseTicketBuy(assetArgs);
                    });
                }
                else
                {
                    JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
                }
                
                // ackHandler is queued after either the success jobs or the warning, so the caller
                // sees Ok and failure results alike.
                if (ackHandler != null)
                {
                    JobHelper.Push(() => ackHandler(_.Result));
                }
            });
    }

    /// <summary>
    /// Sells a number of rose tickets. On Ok it shows the money and ticket changes at obj's local
    /// position and logs the sale; nextFun is queued after every reply.
    /// </summary>
    public static void SendRoseTicketSell(int ticketRef, int ticketCount, Transform obj, GOAction nextFun)
    {
        ManagerBase<NetworkManager>.Instance
            .SendToTS(new RoseTicketSellReq
            {
                TicketRef = ticketRef,
                TicketCount = ticketCount,
            })
            .Ack<RoseTicketSellAck>((a, context) =>
            {
                if (a.Result == RoseTicketSellResult.Ok)
                {
                    var assetArgs = AssetArgs.New().Set(a.MoneyChangeList).Set(a.TicketChangeList);
                    // obj.localPosition is read when the ack arrives, not at send time, so obj
                    // must still be a valid Transform then.
                    JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.AcquireAssets(obj.localPosition, assetArgs, false)); // "아이템 획득" 엔티티 표기.
                    JobHelper.Push(() =>
                    {
                        ManagerBase<EventLogManager>.Instance.OnRoseTicketSell(assetArgs);
                    });
                }
                else
                {
                    JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
                }
                
                // nextFun follows both the success and the warning path, gated only by nextFun
                // itself.
                JobHelper.PushIf(nextFun, () =>
                {
                    nextFun.Do();
                });
            });
    }

    /// <summary>
    /// Places a posy at the given GrPos using tickets. On Ok it shows ticket and fame changes,
    /// applies posy changes for the current town scene phase and logs with the sender's resident
    /// ID. The optional ackHandler receives every result.
    /// </summary>
    public static void SendPosyAdd(int ticketRef, int ticketCount, QuavaRix.GrPos pos, Core.Action<PosyResult> ackHandler = null)
    {
        var residentID = ManagerBase<DataManager>.Instance.GetResident().ID;
        
        ManagerBase<NetworkManager>.Instance
            .SendToTS(new PosyAddReq { TicketRef = ticketRef, TicketCount = ticketCount, Pos = pos})
            .Ack<PosyAddAck>((_, context) =>
            {
                if (_.Result == PosyResult.Ok)
                {
                    var assetArgs = AssetArgs.New()
                        .Set(_.TicketChangeList)
                        .Set(_.FameChangeList);
                    JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.AcquireAssets(Vector3.zero, assetArgs, false));
                    // CurrentTownScenePhase is read when the ack is handled, so the change applies
                    // to the phase active at that moment.
                    JobHelper.PushIf(_.PosyChangeList, Jobs.ApplyPosyChange(GameManager.CurrentTownScenePhase, _.PosyChangeList));
                    JobHelper.Push(() =>
                    {
                        // The log takes _.PosyChangeList straight from the reply, together with
                        // the same assetArgs used for display.
                        ManagerBase<EventLogManager>.Instance.OnPosyAdd(residentID, _.PosyChangeList, assetArgs);
                    });
                }
                else
                {
                    JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
                }
                
                if (ackHandler != null)
                {
                    JobHelper.Push(() => ackHandler(_.Result));
                }
            });
    }

    /// <summary>
    /// Reads one posy. On an Ok reply that carries PosyDetail, it opens the Rose Gift Widget in
    /// read mode with that detail; other results become a warning.
    /// </summary>
    public static void SendPosyRead(int posyNo)
    {
        ManagerBase<NetworkManager>.Instance
            .SendToTS(new PosyReadReq { PosyNo = posyNo })
            .Ack<PosyReadAck>((_, context) =>
            {
                if (_.Result == PosyResult.Ok)
                {
                    JobHelper.PushIf(_.PosyDetail, () =>
                    {
                        // The view change job is gated by PosyDetail, so an Ok reply without a
                        // detail opens nothing.
                        ManagerBase<UIManager>.Instance.ChangeToGUIView<RoseGiftWidget>("Rose Gift Widget", GUIViewOption.Default,
                            __ =>
                            {
                                // __ is the widget instance handed to the callback; posyNo comes
                                // from the method argument, not from the reply.
                                __.SetReadMode(posyNo, _.PosyDetail);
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
    /// Collects the items attached to a posy. On Ok it applies posy changes, then shows money, fame
    /// and ticket gains; nextFun is queued after every reply.
    /// </summary>
    public static void SendPosyCollect(int posyNo, long senderID, GOAction nextFun)
    {
        ManagerBase<NetworkManager>.Instance
            .SendToTS(new PosyItemCollectReq { PosyNo = posyNo })
            .Ack<PosyItemCollectAck>((a, context) =>
            {
                if (a.Result == PosyResult.Ok)
                {
                    // The posy change job is queued ahead of the acquire effect.
                    JobHelper.PushIf(a.PosyChangeList, Jobs.ApplyPosyChange(GameManager.CurrentTownScenePhase, a.PosyChangeList));

                    var assetArgs = AssetArgs.New()
                        .Set(a.MoneyChangeList)
                        .Set(a.FameChangeList)
                        .Set(a.TicketChangeList);
                    JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.AcquireAssets(Vector2.zero, assetArgs, false));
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
    #endregion

    #region 월드 퀘스트
    /// <summary>
    /// Accepts a main quest. MainQuestData stays locked from before the send until a job queued at
    /// the end of the ack callback. On Ok the quest changes are applied and the accept is logged.
    /// </summary>
    public static void SendMainQuestAccept(int questRefID)
    {
        // Set before the request leaves, so the lock covers the whole wait for the ack. It is
        // cleared only inside that callback.
        ManagerBase<QuestManager>.Instance.MainQuestData.isLock = true; // 실행 중 갱신 방지 
        ManagerBase<NetworkManager>.Instance
            .SendToTS(new MainQuestAcceptReq { MainQuestRef = questRefID })
            .Ack<MainQuestAcceptAck>((a, context) =>
            {
                if (a.Result == MainQuestResult.Ok)
                {
                    // The change list is flagged with SetCallByDialog here, as in
                    // SendSideQuestAccept and SendMainQuestNpcOrderSupply; the close methods do
                    // not set it.
                    var nassetArgs = NonAssetArgs.New().Set(a.MainQuestChangeList).SetCallByDialog();
                    JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));
                    JobHelper.Push(() =>
                    {
                        // The asset part of EventLogArgs is null because this reply carries only
                        // quest changes.
                        ManagerBase<EventLogManager>.Instance.OnMainQuestAccept(questRefID, EventLogArgs.New(null, nassetArgs));
                    });
                }
                else
                {
                    JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
                }
                
                // 실행 후 업데이트 처리.
                JobHelper.Push(()=>
                {
                    // The unlock is queued after the success or warning jobs on every result, and
                    // isUpdated is set in the same job.
                    ManagerBase<QuestManager>.Instance.MainQuestData.isLock = false; // 실행 중 갱신 방지 해제.
                    ManagerBase<QuestManager>.Instance.isUpdated = true;
                });
            });
    }

    /// <summary>
    /// Closes a main quest and takes its rewards. Assets from eight change lists are shown,
    /// QuestManager is told the quest closed, quest and mail changes are applied and the close is
    /// logged. The unlock job and then the optional ackHandler follow on every result.
    /// </summary>
    public static void SendMainQuestClose(int refID, Core.Action ackHandler = null)
    {
        ManagerBase<QuestManager>.Instance.MainQuestData.isLock = true; // 실행 중 갱신 방지
        ManagerBase<NetworkManager>.Instance
            .SendToTS(new MainQuestCloseReq { MainQuestRef = refID})
            .Ack<MainQuestCloseAck>((a, context) =>
            {
                if (a.Result == MainQuestResult.Ok)
                {
                    // The acquire job is queued only when any of these eight lists is non-empty.
                    // Its last argument is true here, where the fishing and rose ticket methods
                    // pass false.
                    var assetArgs = AssetArgs.New()
                        .Set(a.LevelChangeList)
                        .Set(a.MoneyChangeList)
                        .Set(a.SiloChangeList)
                        .Set(a.BarnChangeList)
                        .Set(a.ClothBagChangeList)
                        .Set(a.FurnitureChangeList)
                        .Set(a.TicketChangeList)
                        .Set(a.ArtifactChangeList);
                    JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.AcquireAssets(Vector2.zero, assetArgs, true));

                    // Mail changes are placed at Vector2.zero alongside the main quest changes.
                    var nassetArgs = NonAssetArgs.New()
                        .Set(a.MainQuestChangeList)
                        .Set(Vector2.zero, a.MailChangeList);

                    JobHelper.Push(() =>
                    {
                        // OnMainQuestClosed is queued before the quest change list is applied;
                        // SendEventQuestClose queues these two steps the other way round.
                        ManagerBase<QuestManager>.Instance.OnMainQuestClosed(refID);
                    });
                    JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));
                    JobHelper.Push(() =>
                    {
                        ManagerBase<EventLogManager>.Instance.OnMainQuestClose(refID, EventLogArgs.New(assetArgs, nassetArgs));
                    });
                }
                else
                {
                    JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
                }
                
                // 실행 후 업데이트 처리.
                JobHelper.Push(()=>
                {
                    ManagerBase<QuestManager>.Instance.MainQuestData.isLock = false; // 실행 중 갱신 방지 해제.
                    ManagerBase<QuestManager>.Instance.isUpdated = true;
                });
                // ackHandler is queued after the unlock job, on both success and failure, and
                // receives no result.
                if (ackHandler != null)
                {
                    JobHelper.Push(() => ackHandler());
                }
            });
    }
    #endregion

    #region 동네 할 일
    /// <summary>
    /// Accepts a side quest the same way as SendMainQuestAccept, but locks SideQuestData and
    /// applies SideQuestChangeList.
    /// </summary>
    public static void SendSideQuestAccept(int questRefID)
    {
        ManagerBase<QuestManager>.Instance.SideQuestData.isLock = true; // 실행 중 갱신 방지
        ManagerBase<NetworkManager>.Instance
            .SendToTS(new SideQuestAcceptReq { SideQuestRef = questRefID })
            .Ack<SideQuestAcceptAck>((a, context) =>
            {
                if (a.Result == SideQuestResult.Ok)
                {
                    var nassetArgs = NonAssetArgs.New().Set(a.SideQuestChangeList).SetCallByDialog();
                    JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));
                    JobHelper.Push(() =>
                    {
                        ManagerBase<EventLogManager>.Instance.OnSideQuestAccept(questRefID, EventLogArgs.New(null, nassetArgs));
                    });
                }
                else
                {
                    JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
                }
                
                // 실행 후 업데이트 처리.
                JobHelper.Push(()=>
                {
                    // Runs on every result, so SideQuestData is not left locked after a failed
                    // accept reply.
                    ManagerBase<QuestManager>.Instance.SideQuestData.isLock = false; // 실행 중 갱신 방지 해제.
                    ManagerBase<QuestManager>.Instance.isUpdated = true;
                });
            });
    }

    /// <summary>
    /// Closes a side quest. Only level and money changes are shown as rewards, and the acquire flag
    /// is true as in the main quest close. Order: closed notification, quest change apply, log,
    /// unlock, then ackHandler.
    /// </summary>
    public static void SendSideQuestClose(int questRefID, Core.Action ackHandler = null)
    {
        ManagerBase<QuestManager>.Instance.SideQuestData.isLock = true; // 실행 중 갱신 방지
        ManagerBase<NetworkManager>.Instance
            .SendToTS(new SideQuestCloseReq { SideQuestRef = questRefID})
            .Ack<SideQuestCloseAck>((a, context) =>
            {
                if (a.Result == SideQuestResult.Ok)
                {
                    var assetArgs = AssetArgs.New()
                        .Set(a.LevelChangeList)
                        .Set(a.MoneyChangeList);
                    JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.AcquireAssets(Vector2.zero, assetArgs, true)); // "아이템 획득" 엔티티 표기.

                    var nassetArgs = NonAssetArgs.New()
                        .Set(a.SideQuestChangeList);

                    JobHelper.Push(() =>
                    {
                        // The closed notification is queued before the side quest change list is
                        // applied, matching SendMainQuestClose.
                        ManagerBase<QuestManager>.Instance.OnSideQuestClosed(questRefID);
                    });
                    JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));
                    JobHelper.Push(() =>
                    {
                        ManagerBase<EventLogManager>.Instance.OnSideQuestClose(questRefID, EventLogArgs.New(assetArgs, nassetArgs));
                    });
                }
                else
                {
                    JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
                }
                
                // 실행 후 업데이트 처리.
                JobHelper.Push(()=>
                {
                    ManagerBase<QuestManager>.Instance.SideQuestData.isLock = false; // 실행 중 갱신 방지 해제.
                    ManagerBase<QuestManager>.Instance.isUpdated = true;
                });
                
                if (ackHandler != null)
                {
                    // Queued after the unlock, on success and failure alike.
                    JobHelper.Push(() => ackHandler());
                }
            });
    }
    #endregion

    #region 이벤트 퀘스트
    /// <summary>
    /// Syncs event quests with no lock. The quest changes are applied only when non-empty, but the
    /// sync is logged on every Ok reply.
    /// </summary>
    public static void SendEventQuestSync()
    {
        ManagerBase<NetworkManager>.Instance
            .SendToTS(new EventQuestSyncReq())
            .Ack<EventQuestSyncAck>((a, context) =>
            {
                if (a.Result == EventQuestResult.Ok)
                {
                    var nassetArgs = NonAssetArgs.New().Set(a.EventQuestChangeList);
                    JobHelper.PushIf(!nassetArgs.IsEmpty(), Jobs.ApplyNonAssets(nassetArgs));
                    JobHelper.Push(() =>
                    {
                        ManagerBase<EventLogManager>.Instance.OnEventQuestSync(EventLogArgs.New(null, nassetArgs));
                    });
                }
                else
                {
                    JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
                }
            });
    }

    /// <summary>
    /// Accepts an event quest with a per-quest lock through LockQuest and UnlockQuest rather than a
    /// section-wide flag. EventQuestTimeUp is treated as expired: the quest is removed locally and
    /// the removal logged, with no warning.
    /// </summary>
    public static void SendEventQuestAccept(int questId)
    {
        ManagerBase<QuestManager>.Instance.LockQuest(questId);
        ManagerBase<NetworkManager>.Instance
            .SendToTS(new EventQuestAcceptReq {EventQuestRef = questId})
            .Ack<EventQuestAcceptAck>((a, context) =>
            {
                if (a.Result == EventQuestResult.Ok)
                {
                    var nassetArgs = NonAssetArgs.New().Set(a.EventQuestChangeList);
                    JobHelper.PushIf(!nassetArgs.IsEmpty(), Jobs.ApplyNonAssets(nassetArgs));
                    JobHelper.Push(() =>
                    {
                        ManagerBase<EventLogManager>.Instance.OnEventQuestAccept(questId, EventLogArgs.New(null, nassetArgs));
                    });
                }
                else if (a.Result == EventQuestResult.EventQuestTimeUp)
                {
                    JobHelper.Push(() =>
                    {
                        // Removal and its log are two jobs, with removal queued first.
                        ManagerBase<QuestManager>.Instance.EventQuestRemove(questId);
                    });
                    JobHelper.Push(() =>
                    {
                        // The removal is logged under EventSources.EventQuestClose even though
                        // this is the accept path; SendEventQuestClose logs under the same source.
                        ManagerBase<EventLogManager>.Instance.OnEventQuestRemoved(EventSources.EventQuestClose, questId);
                    });
                }
                else
                {
                    JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
                }
                
                // 실행 후 업데이트 처리.
                JobHelper.Push(() =>
                {
                    // UnlockQuest runs for every result, including after the time-up removal.
                    ManagerBase<QuestManager>.Instance.UnlockQuest(questId);
                    ManagerBase<QuestManager>.Instance.isUpdated = true;
                });
            });
    }

    /// <summary>
    /// Closes an event quest. Rewards come from nine change lists, fame included, and mail changes
    /// are applied. The quest is then reported closed and the close logged. EventQuestTimeUp
    /// removes the quest as in SendEventQuestAccept, and the per-quest unlock follows every result.
    /// </summary>
    public static void SendEventQuestClose(int questRefId)
    {
        ManagerBase<QuestManager>.Instance.LockQuest(questRefId);
        ManagerBase<NetworkManager>.Instance
            .SendToTS(new EventQuestCloseReq {EventQuestRef = questRefId})
            .Ack<EventQuestCloseAck>((a, context) =>
            {
                if (a.Result == EventQuestResult.Ok)
                {
                    var assetArgs = AssetArgs.New().Set(
                            a.LevelChangeList).Set(
                            a.MoneyChangeList).Set(
                            a.SiloChangeList).Set(
                            a.BarnChangeList).Set(
                            a.ClothBagChangeList).Set(
                            a.FurnitureChangeList).Set(
                            a.TicketChangeList).Set(
                            a.ArtifactChangeList).Set(
                            a.FameChangeList);
                    // The acquire job is skipped when all nine lists are empty.
                    JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.AcquireAssets(Vector2.zero, assetArgs, true));

                    // Only mail changes go into this NonAssetArgs; no event quest change list is
                    // applied from this reply.
                    var nassetArgs = NonAssetArgs.New().Set(Vector2.zero, a.MailChangeList);
                    // This apply job has no emptiness check, and it is queued before
                    // OnEventQuestClosed, the reverse of the main and side quest close order.
                    JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));
                    JobHelper.Push(() =>
                    {
                        ManagerBase<QuestManager>.Instance.OnEventQuestClosed(questRefId);
                    });
                    JobHelper.Push(() =>
                    {
                        ManagerBase<EventLogManager>.Instance.OnEventQuestClose(questRefId, EventLogArgs.New(assetArgs, nassetArgs));
                    });
                }
                else if (a.Result == EventQuestResult.EventQuestTimeUp)
                {
                    JobHelper.Push(() =>
                    {
                        ManagerBase<QuestManager>.Instance.EventQuestRemove(questRefId);
                    });
                    JobHelper.Push(() =>
                    {
                        ManagerBase<EventLogManager>.Instance.OnEventQuestRemoved(EventSources.EventQuestClose, questRefId);
                    });
                }
                else
                {
                    JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
                }
                
                // 실행 후 업데이트 처리.
                JobHelper.Push(() =>
                {
                    // Paired with the LockQuest call made before sending; both use the same
                    // questRefId.
                    ManagerBase<QuestManager>.Instance.UnlockQuest(questRefId);
                    ManagerBase<QuestManager>.Instance.isUpdated = true;
                });
            });
    }
    #endregion

    #region 고정 주문서

    /// <summary>
    /// Supplies a fixed NPC order for a main quest, sending the closing NPC and the quest ref. It
    /// locks MainQuestData like the other main quest methods. On Ok it applies silo and barn
    /// changes and the quest changes, then logs; the unlock follows every result.
    /// </summary>
    public static void SendMainQuestNpcOrderSupply(int npcRef, int questRef)
    {
        ManagerBase<QuestManager>.Instance.MainQuestData.isLock = true;
        ManagerBase<NetworkManager>.Instance
            .SendToTS(new MainQuestFixedNpcOrderSupplyReq { CloseNpcRef = npcRef, MainQuestRef = questRef})
            .Ack<MainQuestFixedNpcOrderSupplyAck>((a, context) =>
            {
                if (a.Result == MainQuestResult.Ok)
                {
                    var assetArgs = AssetArgs.New().Set(a.SiloChangeList).Set(a.BarnChangeList);
                    // Silo and barn changes go through ApplyAssets, not AcquireAssets, so no
                    // acquire effect is shown for them.
                    JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.ApplyAssets(assetArgs));

                    // SetCallByDialog is used here as in the accept methods.
                    var nassetArgs = NonAssetArgs.New().Set(a.MainQuestChangeList).SetCallByDialog();
                    JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));
                    JobHelper.Push(() =>
                    {
                        ManagerBase<EventLogManager>.Instance.OnMainQuestFixedNpcOrderSupply(questRef, EventLogArgs.New(assetArgs, nassetArgs));
                    });
                }
                else
                {
                    JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
                }
                
                // 실행 후 업데이트 처리.
                JobHelper.Push(() =>
                {
                    // The lock set before the send is cleared only here, and on every result,
                    // together with isUpdated.
                    ManagerBase<QuestManager>.Instance.MainQuestData.isLock = false;
                    ManagerBase<QuestManager>.Instance.isUpdated = true;
                });
            });
    }

    #endregion
}
