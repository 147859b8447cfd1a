/*
 * Sends client requests about board orders, chat channels, one-to-one chat, town boats and
 * dwellers to the server, and handles each typed acknowledgement. Each method builds a request,
 * sends it with NetworkManager.SendToTS, and uses Ack<T> on the returned context to register a
 * callback for the reply. The callback checks the reply's Result. On success it pushes JobHelper
 * jobs that apply the server's change lists, refresh open widgets and write event logs; on failure
 * it usually pushes a warning message named after the result code. Caller continuations are pushed
 * onto the same job queue after these jobs, and a few methods also touch shared client state such
 * as the avatar's DeliveringOrder, DataManager.chatChannel or an order's Locked flag.
 */
using UnityEngine;
using System;
using Core;
using QuavaRix;
using Thrift.Collections;

public static partial class NetworkHelper
{

#pragma warning disable 0219, 0168, 0618
    /// <summary>
    /// Supplies the items for a board order slot. The order is recorded as the avatar's
    /// DeliveringOrder before the request leaves, so it is set for the whole round trip. ackHandler
    /// is pushed on every outcome, after the outcome's own jobs. underflowCrystalHandler is pushed
    /// only when the server reports UnderflowCrystal.
    /// </summary>
    public static void SendBoardOrderSupply(BoardOrderItemData order, GOAction ackHandler, Core.Action underflowCrystalHandler)
    {
        // Set before sending. Of the three reply branches, only the generic failure branch clears
        // it, and it does so as a queued job.
        ManagerBase<DataManager>.Instance.GetMyAvatar().DeliveringOrder = order;
        ManagerBase<NetworkManager>.Instance.SendToTS(new BoardOrderItemSupplyReq()
        {
            SlotNo = order.SlotNo
        }).Ack<BoardOrderItemSupplyAck>((a, context) =>
        {
            // On OK, silo and barn changes become inventory assets and main quest changes become
            // non-asset changes. Both argument objects are kept so the final log job can combine
            // them in EventLogArgs.
            if (a.Result == BoardOrderResult.OK)
            {
                AssetArgs assetArgs = AssetArgs.New().Set(a.SiloChangeList).Set(a.BarnChangeList);
                JobHelper.Push(Jobs.ApplyAssets(assetArgs));

                NonAssetArgs nassetArgs = NonAssetArgs.New().Set(a.MainQuestChangeList);
                JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));

                // C# evaluates each Jobs.X(...) argument before PushIf runs, so every job object
                // here is built even when the gating list turns out not to be used.
                JobHelper.PushIf(a.BingoChangeList, Jobs.ApplyBingoChange(a.BingoChangeList));
                JobHelper.PushIf(a.BoardOrderChangeList, Jobs.ApplyBoardOrderChanges(a.BoardOrderChangeList));
                JobHelper.PushIf(a.AchievementChangeList, Jobs.ApplyAchievementChange(a.AchievementChangeList));
                JobHelper.PushIf(a.GoalItemEventChangeList, Jobs.ApplyGoalItemEventChange(a.GoalItemEventChangeList));
                JobHelper.PushIf(a.GoalAchieveEventChangeList, Jobs.ApplyGoalAchieveEventChange(a.GoalAchieveEventChangeList));
                // The board and UI updates go after the data jobs, so the order board changes
                // state only after the change lists have been queued.
                JobHelper.Push(() =>
                {
                    GameManager.Scene.GetGround().orderBoard.SetOrderSupplied();
                    ManagerBase<UIManager>.Instance.ChangeToBasicState();
                });
                // The lambda captures order, assetArgs and nassetArgs, so the log is written with
                // the slot and changes from this reply.
                JobHelper.Push(() => ManagerBase<EventLogManager>.Instance.OnBoardOrderItemSupply(order.SlotNo, EventLogArgs.New(assetArgs, nassetArgs)));
            }
            else if (a.Result == BoardOrderResult.UnderflowCrystal)
            {
                JobHelper.Push(underflowCrystalHandler);
            }
            else
            {
                // The clear runs as a job, so it takes effect after any jobs already in the queue
                // and before the warning.
                JobHelper.Push(() => ManagerBase<DataManager>.Instance.GetMyAvatar().DeliveringOrder = null);
                JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
            }

            JobHelper.Push(ackHandler);
        });

    }
#pragma warning restore 0219, 0168, 0618
#pragma warning disable 0219, 0168, 0618
    /// <summary>
    /// Collects the reward for a board order slot. On OK, level and money changes are shown as
    /// acquired at the given world position, and the order board is marked delivered. The order's
    /// Locked flag is reset on every outcome.
    /// </summary>
    public static void SendBoardOrderRewardCollect(BoardOrderItemData order, Vector3 position)
    {
        ManagerBase<NetworkManager>.Instance.SendToTS(new BoardOrderItemCollectReq()
        {
            SlotNo = order.SlotNo
        }).Ack<BoardOrderItemCollectAck>((a, context) =>
        {
            if (a.Result == BoardOrderResult.OK)
            {
                // Board order changes are queued before the asset pickup and the board state
                // change.
                JobHelper.PushIf(a.BoardOrderChangeList, Jobs.ApplyBoardOrderChanges(a.BoardOrderChangeList));
                AssetArgs assetArgs = AssetArgs.New().Set(a.LevelChangeList).Set(a.MoneyChangeList);
                JobHelper.Push(Jobs.AcquireAssetsInField(position, 1.0f, assetArgs, false));
                JobHelper.Push(() => GameManager.Scene.GetGround().orderBoard.SetOrderDelivered());
                JobHelper.Push(() => ManagerBase<EventLogManager>.Instance.OnBoardOrderItemCollect(order.SlotNo, assetArgs));
            }
            else
            {
                JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
            }

            // This job is outside the result check, so Locked becomes false after both success and
            // failure jobs.
            JobHelper.Push(() => order.Locked = false);
        });
    }
#pragma warning restore 0219, 0168, 0618
#pragma warning disable 0219, 0168, 0618
    /// <summary>
    /// Pays to skip a board order's cool time. It uses the same three-way result split as
    /// SendBoardOrderSupply, but it does not touch DeliveringOrder. ackHandler is optional and runs
    /// after every outcome.
    /// </summary>
    public static void SendBoardOrderSkipCoolTime(BoardOrderItemData order, GOAction ackHandler,  Core.Action underflowCrystalHandler)
    {
        ManagerBase<NetworkManager>.Instance.SendToTS(new BoardOrderItemSkipCoolTimeReq()
        {
            SlotNo = order.SlotNo
        }).Ack<BoardOrderItemSkipCoolTimeAck>((_, context) =>
        {
            // With only one parameter named _, C# treats _ as an ordinary named parameter (the
            // ack), not a discard, so reading _.Result is valid.
            if (_.Result == BoardOrderResult.OK)
            {
                JobHelper.PushIf(_.MoneyChangeList, Jobs.ApplyAvatarMoneyChange(_.MoneyChangeList));
                JobHelper.PushIf(_.BoardOrderChangeList, Jobs.ApplyBoardOrderChanges(_.BoardOrderChangeList));
                JobHelper.PushIf(_.MoneyAchieveEventChangeList, Jobs.ApplyMoneyAchieveEventChanges(_.MoneyAchieveEventChangeList));
                // The log receives the raw MoneyChangeList and not an AssetArgs wrapper.
                JobHelper.Push(() => ManagerBase<EventLogManager>.Instance.OnBoardOrderItemSkipCoolTime(order.SlotNo, _.MoneyChangeList));
            }
            else if(_.Result == BoardOrderResult.UnderflowCrystal)
            {
                JobHelper.Push(underflowCrystalHandler);
            }
            else
            {
                JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
            }
        
            // The delegate itself gates the push. Because nextFun.Do() is inside a lambda, it is
            // called only when the job runs.
            JobHelper.PushIf(ackHandler, () => ackHandler.Do());
        });
    }


#pragma warning restore 0219, 0168, 0618
#pragma warning disable 0219, 0168, 0618

    /// <summary>
    /// Asks the server to move to another chat channel. The locally stored channel changes only
    /// after the server answers OK.
    /// </summary>
    public static void SendChatChannelSwitch(int chatChannelRef)
    {
        ManagerBase<NetworkManager>.Instance.SendToTS(new ChatChannelSwitchReq()
        {
            ChannelRef = chatChannelRef
        }).Ack<ChatChannelSwitchAck>((a, context) =>
        {
            if (a.Result == ChatResult.OK)
            {
                // DataManager.chatChannel and the widget refresh share one job, so the widget
                // reads the new channel value.
                JobHelper.Push(() => 
                {
                    ManagerBase<DataManager>.Instance.chatChannel = chatChannelRef;
                    ChatWidget chatWidget = ManagerBase<WidgetManager>.Instance.GetWidget<ChatWidget>("Chat Widget");
                    // GetWidget may return nothing when the chat widget is not open. In that case
                    // only the stored channel is updated.
                    if(chatWidget != null) {
                        chatWidget.RefreshChatChannel();
                    }
                });
            }
            else
            {
                JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
            }
        });
    }
    /// <summary>
    /// Posts a message to the current chat channel. On OK, the chat widget is locked until the
    /// server-provided CanSendAt time, and the message is logged.
    /// </summary>
    public static void SendChatChannelSend(string message)
    {
        ManagerBase<NetworkManager>.Instance.SendToTS(new ChatChannelSendReq()
        {
            Message = message
        }).Ack<ChatChannelSendAck>((_, context) =>
        {
            if (_.Result == ChatResult.OK)
            {
                JobHelper.Push(() =>
                {
                    ChatWidget chatWidget = ManagerBase<WidgetManager>.Instance.GetWidget<ChatWidget>("Chat Widget");
                    if (chatWidget != null) {
                        // The lock time comes from the ack (CanSendAt), so the client's own clock
                        // does not decide the cooldown length.
                        chatWidget.ChannelLockView(true, _.CanSendAt);
                    }
                    ManagerBase<EventLogManager>.Instance.OnChatChannel(message);
                });
            }
            else
            {
                JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
            }
        });
    }

    /// <summary>
    /// Posts a message to the group chat. Only success has a side effect, which is the event log
    /// entry.
    /// </summary>
    public static void SendChatGroupSend(string message)
    {
        ManagerBase<NetworkManager>.Instance.SendToTS(new ChatGroupSendReq()
        {
            Message = message
        }).Ack<ChatGroupSendAck>((a, context) =>
        {
            if (a.Result == ChatResult.OK)
            {
                // GetResident() is called when the job runs, not when the message was sent, so the
                // logged ID is the resident at that moment.
                JobHelper.Push(() => ManagerBase<EventLogManager>.Instance.OnChatGroup(ManagerBase<DataManager>.Instance.GetResident().ID, message));
            }
            else
            {
                JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
            }
        });
    }

    /// <summary>
    /// Sends a megaphone message. The server's ticket changes are applied as assets and logged on
    /// OK. nextFun, when given, runs after either outcome.
    /// </summary>
    public static void SendChatMegaphoneSend(string message, GOAction nextFun)
    {
        ManagerBase<NetworkManager>.Instance.SendToTS(new ChatMegaphoneSendReq()
        {
            Message = message
        }).Ack<ChatMegaphoneSendAck>((a, context) =>
        {
            if (a.Result == ChatResult.OK)
            {
                // TicketChangeList is the only change list in this ack. ApplyAssets is pushed
                // without checking whether the list is empty.
                AssetArgs assetArgs = AssetArgs.New().Set(a.TicketChangeList);
                JobHelper.Push(Jobs.ApplyAssets(assetArgs));
                JobHelper.Push(() => ManagerBase<EventLogManager>.Instance.OnChatMegaphone(message, assetArgs));
            }
            else
            {
                JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
            }

            JobHelper.PushIf(nextFun, () => nextFun.Do());
        });
    }

    /// <summary>
    /// Same flow as SendChatMegaphoneSend, but it uses the special megaphone request, ack and log
    /// event.
    /// </summary>
    public static void SendChatSpecialMegaphoneSend(string message, GOAction nextFun)
    {
        ManagerBase<NetworkManager>.Instance.SendToTS(new ChatSpecialMegaphoneSendReq()
        {
            Message = message
        }).Ack<ChatSpecialMegaphoneSendAck>((a, context) =>
        {
            if (a.Result == ChatResult.OK)
            {
                AssetArgs assetArgs = AssetArgs.New().Set(a.TicketChangeList);
                JobHelper.Push(Jobs.ApplyAssets(assetArgs));
                JobHelper.Push(() => ManagerBase<EventLogManager>.Instance.OnChatSpecialMegaphone(message, assetArgs));
            }
            else
            {
                JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
            }

            JobHelper.PushIf(nextFun, () => nextFun.Do());
        });
    }

    /// <summary>
    /// Proposes a one-to-one chat with another avatar. OK and TargetPreferenceNotActive both open
    /// the wait widget, with different flags. nextFun is pushed on every outcome through Push, not
    /// PushIf.
    /// </summary>
    public static void SendOneToOneChatPropose(long targetAvatarId, Core.Action nextFun) 
    {
        ManagerBase<NetworkManager>.Instance.SendToTS(new OneToOneChatProposeReq()
        {
            TargetAvatarId = targetAvatarId
        }).Ack<OneToOneChatProposeAck>((_, context) =>
        {
            if (_.Result == OneToOneChatResult.OK)
            {
                JobHelper.Push(() => {
                    // false together with ProposeExpireAt sets up the widget to wait for a reply
                    // until the server's expiry time.
                    ManagerBase<UIManager>.Instance.ChangeToGUIView<OneToOneWaitWidget>("OneToOneWait Widget", GUIViewOption.Default, (__) => __.SetProposeResult(false, _.ProposeExpireAt));
                });
            }
            else if (_.Result == OneToOneChatResult.TargetPreferenceNotActive) 
            {
                JobHelper.Push(() => {
                    // The target has the preference off. The widget gets true and
                    // DateTime.MinValue, because this reply carries no expiry time.
                    ManagerBase<UIManager>.Instance.ChangeToGUIView<OneToOneWaitWidget>("OneToOneWait Widget", GUIViewOption.Default, (__) => __.SetProposeResult(true, DateTime.MinValue));
                });
            }
            else
            {
                JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
            }
            
            JobHelper.Push(nextFun);
        });
    }

    /// <summary>
    /// Answers another avatar's chat proposal with the given reply type. A successful reply queues
    /// nothing.
    /// </summary>
    public static void SendOneToOneChatProposeReply(long proposerId, OneToOneChatReplyType type)
    {
        ManagerBase<NetworkManager>.Instance.SendToTS(new OneToOneChatProposeReplyReq()
        {
            ProposerId = proposerId,
            Type = type
        }).Ack<OneToOneChatProposeReplyAck>((a, context) =>
        {
            // Only non-OK results reach the warning logic, and one combination of reply type and
            // result is skipped below.
            if (a.Result != OneToOneChatResult.OK)
            {
                if (type == OneToOneChatReplyType.Deny && a.Result == OneToOneChatResult.NotProposeState)
                {
                    // 거절시 상대가 이미 귓속말 취소한 경우 넘어감
                }
                else
                {
                    JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
                }
            }
        });
    }

    /// <summary>
    /// Sends a line in the open one-to-one chat. The request carries only the text, and avatarID is
    /// used only for the event log entry.
    /// </summary>
    public static void SendOneToOneChatSend(long avatarID, string sendMsg)
    {
        ManagerBase<NetworkManager>.Instance.SendToTS(new OneToOneChatSendReq()
        {
            SendMessage = sendMsg
        }).Ack<OneToOneChatSendAck>((a, context) =>
        {
            if (a.Result == OneToOneChatResult.OK)
            {
                // On OK, the message is added to the open chat widget with the local avatar as
                // sender. This echo happens only after the server accepts it and only while the
                // widget exists.
                JobHelper.Push(() => {
                    OneToOneChatWidget chatWidget = ManagerBase<WidgetManager>.Instance.GetWidget<OneToOneChatWidget>("OneToOneChat Widget");
                    if(chatWidget != null) {
                        var new_message = new OneToOneChatMessage();
                        new_message.SendMessage = sendMsg;
                        new_message.SenderId = ManagerBase<DataManager>.Instance.GetMyAvatarID();
                        
                        chatWidget.AddNewMessage(new_message);
                    }
                });
                // Logging is a separate job from the widget update, so it runs even when no chat
                // widget is open.
                JobHelper.Push(() => ManagerBase<EventLogManager>.Instance.OnChatOneToOne(avatarID, sendMsg));
            }
            else
            {
                JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
            }
        });
    }

    /// <summary>
    /// Closes the current one-to-one chat with an empty request. Success has no client-side effect;
    /// only failure queues a warning.
    /// </summary>
    public static void SendOneToOneChatClose()
    {
        ManagerBase<NetworkManager>.Instance.SendToTS(new OneToOneChatCloseReq()
        {
        }).Ack<OneToOneChatCloseAck>((a, context) =>
        {
            if (a.Result == OneToOneChatResult.OK)
            {
            }
            else
            {
                JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
            }
        });
    }

    /// <summary>
    /// Sends a new group chat state. It uses the same send-then-Ack pattern, with the returned
    /// NetJobContext held in a variable before the handler is attached.
    /// </summary>
    public static void SendChatGroupUpdate(ChatGroupState state)
    {
        NetJobContext res = ManagerBase<NetworkManager>.Instance.SendToTS(new ChatGroupUpdateReq()
        {
            ChatGroupState = state
        });
        res.Ack<ChatGroupUpdateAck>((a, context) =>
        {
            if (a.Result == ChatResult.OK)
            {
            }
            else
            {
                JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
            }
        });

    }

#pragma warning restore 0219, 0168, 0618
#pragma warning disable 0219, 0168, 0618

    /// <summary>
    /// Adds a boat by reference ID. On OK it applies any money change and the town boat changes,
    /// then logs. nextFun, when given, runs after either outcome.
    /// </summary>
    public static void SendAddBoat(int boatRefID, GOAction nextFun)
    {
        ManagerBase<NetworkManager>.Instance.SendToTS(new BoatAddReq()
        {
            BoatRef = boatRefID
        }).Ack<BoatAddAck>((a, context) =>
        {
            if (a.Result == BoatResult.OK)
            {
                AssetArgs assetArgs = AssetArgs.New().Set(a.MoneyChangeList);
                // Here the gate is a bool from IsEmpty(), so an empty money list does not queue
                // ApplyAssets. The job object is still constructed because it is an argument.
                JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.ApplyAssets(assetArgs));
                JobHelper.PushIf(a.BoatChangeList, Jobs.ApplyTownBoatChange(a.BoatChangeList));

                JobHelper.Push(() => ManagerBase<EventLogManager>.Instance.OnBoatAdd(boatRefID, assetArgs));
            }
            else
            {
                JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
            }

            JobHelper.PushIf(nextFun, () => nextFun.Do());
        });
    }

#pragma warning restore 0219, 0168, 0618
#pragma warning disable 0219, 0168, 0618
    /// <summary>
    /// Fills one box of a boat. On OK, barn, silo, level and fame changes are acquired as assets
    /// and quest changes are applied as non-assets. Achievement, boat, goal and bingo changes
    /// follow.
    /// </summary>
    public static void SendBoatBoxSupply(int boatRefID, short boxNo, GOAction nextFun)
    {
        ManagerBase<NetworkManager>.Instance.SendToTS(new BoatBoxSupplyReq()
        {
            BoatRef = boatRefID,
            BoxNo = boxNo,
        }).Ack<BoatBoxSupplyAck>((a, context) =>
        {
            if (a.Result == BoatResult.OK)
            {
                AssetArgs assetArgs = AssetArgs.New().Set(a.BarnChangeList).Set(a.SiloChangeList).Set(a.LevelChangeList).Set(a.FameChangeList);
                NonAssetArgs nassetArgs = NonAssetArgs.New().Set(a.MainQuestChangeList).Set(a.SideQuestChangeList);
                // Non-asset quest changes are pushed first and without a condition. The asset
                // pickup comes later, behind the achievement job.
                JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));

                JobHelper.PushIf(a.AchievementChangeList, Jobs.ApplyAchievementChange(a.AchievementChangeList));
                // Vector2.zero is passed as the pickup position because this flow has no field
                // position, unlike the board order collect.
                JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.AcquireAssets(Vector2.zero, assetArgs, false));
                JobHelper.PushIf(a.BoatChangeList, Jobs.ApplyTownBoatChange(a.BoatChangeList));
                JobHelper.PushIf(a.GoalItemEventChangeList, Jobs.ApplyGoalItemEventChange(a.GoalItemEventChangeList));
                JobHelper.PushIf(a.GoalAchieveEventChangeList, Jobs.ApplyGoalAchieveEventChange(a.GoalAchieveEventChangeList));
                JobHelper.PushIf(a.BingoChangeList, Jobs.ApplyBingoChange(a.BingoChangeList));

                // The box number is captured from the parameters, so the log names the box that
                // was requested.
                JobHelper.Push(() => ManagerBase<EventLogManager>.Instance.OnBoatBoxSupply(boatRefID, boxNo, EventLogArgs.New(assetArgs, nassetArgs)));
            }
            else
            {
                JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
            }

            JobHelper.PushIf(nextFun, () => nextFun.Do());
        });
    }
#pragma warning restore 0219, 0168, 0618

    public static void SendBoatRun(int boatRefID, GOAction<int> nextFun)
    {
    }
#pragma warning disable 0219, 0168, 0618

    /// <summary>
    /// Collects a boat's reward. Barn and silo changes are acquired as assets, then boat changes
    /// are applied and the result is logged. nextFun runs after either outcome.
    /// </summary>
    public static void SendBoatRewardCollectItem(int boatRefID, GOAction nextFun)
    {
        ManagerBase<NetworkManager>.Instance.SendToTS(new BoatRewardCollectReq()
        {
            BoatRef = boatRefID,
        }).Ack<BoatRewardCollectAck>((a, context) =>
        {
            if (a.Result == BoatResult.OK)
            {
                AssetArgs assetArgs = AssetArgs.New().Set(a.BarnChangeList).Set(a.SiloChangeList);
                JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.AcquireAssets(Vector2.zero, assetArgs, false));
                JobHelper.PushIf(a.BoatChangeList, Jobs.ApplyTownBoatChange(a.BoatChangeList));

                JobHelper.Push(() => ManagerBase<EventLogManager>.Instance.OnBoatRewardCollect(boatRefID, assetArgs));
            }
            else
            {
                JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
            }

            JobHelper.PushIf(nextFun, () => nextFun.Do());
        });
    }
#pragma warning restore 0219, 0168, 0618

#pragma warning disable 0219, 0168, 0618
    /// <summary>
    /// Spends crystals to skip a boat's reward cool time. The caller's crystal amount is sent as
    /// CostCrystal. nextFun runs only on OK, underflowCrystalHandler runs only on UnderflowMoney,
    /// and any other result shows only a warning.
    /// </summary>
    public static void SendBoatRewardCoolTimeSkip(int boatRefID, int crystal, GOAction nextFun, GOAction underflowCrystalHandler)
    {
        ManagerBase<NetworkManager>.Instance.SendToTS(new BoatRewardCoolTimeSkipReq()
        {
            BoatRef = boatRefID,
            CostCrystal = crystal
        }).Ack<BoatRewardCoolTimeSkipAck>((a, context) =>
        {
            if (a.Result == BoatResult.OK)
            {
                AssetArgs assetArgs = AssetArgs.New().Set(a.MoneyChangeList);
                JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.AcquireAssets(Vector2.zero, assetArgs, false));
                JobHelper.PushIf(a.BoatChangeList, Jobs.ApplyTownBoatChange(a.BoatChangeList));
                JobHelper.PushIf(a.MoneyAchieveEventChangeList, Jobs.ApplyMoneyAchieveEventChanges(a.MoneyAchieveEventChangeList));

                JobHelper.Push(() => ManagerBase<EventLogManager>.Instance.OnBoatRewardCoolTimeSkip(assetArgs));
                // Unlike most methods here, nextFun sits inside the OK branch, so it does not run
                // after an underflow or another failure.
                JobHelper.PushIf(nextFun, () => nextFun.Do());
            }
            else if (a.Result == BoatResult.UnderflowMoney)
            {
                // Only the UnderflowMoney result triggers this handler, and only when one was
                // supplied.
                JobHelper.PushIf(underflowCrystalHandler, () => underflowCrystalHandler.Do());
            }
            else
            {
                JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
            }
        });
    }
#pragma warning restore 0219, 0168, 0618

#pragma warning disable 0219, 0168, 0618
    /// <summary>
    /// Marks a boat box as needing help. Only boat changes come back on OK, followed by a log
    /// entry. nextFun runs after either outcome.
    /// </summary>
    public static void SendBoatHelp(int boatRefID, short boxNo, GOAction nextFun)
    {
        ManagerBase<NetworkManager>.Instance.SendToTS(new BoatBoxNeedHelpReq()
        {
            BoatRef = boatRefID,
            BoxNo = boxNo
        }).Ack<BoatBoxNeedHelpAck>((a, context) =>
        {
            if (a.Result == BoatResult.OK)
            {
                JobHelper.PushIf(a.BoatChangeList, Jobs.ApplyTownBoatChange(a.BoatChangeList));

                JobHelper.Push(() => ManagerBase<EventLogManager>.Instance.OnBoatBoxNeedHelp(boatRefID, boxNo));
            }
            else
            {
                JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
            }

            JobHelper.PushIf(nextFun, () => nextFun.Do());
        });
    }
    /// <summary>
    /// Closes a box's help request. On OK, fame is acquired as an asset, and quest, achievement,
    /// boat, goal and bingo changes are applied before the combined log.
    /// </summary>
    public static void SendBoatHelpConfirm(int boatRefID, short boxNo, GOAction nextFun)
    {
        ManagerBase<NetworkManager>.Instance.SendToTS(new BoatBoxHelpCloseReq()
        {
            BoatRef = boatRefID,
            BoxNo = boxNo,
        }).Ack<BoatBoxHelpCloseAck>((a, context) =>
        {
            if (a.Result == BoatResult.OK)
            {
                AssetArgs assetArgs = AssetArgs.New().Set(a.FameChangeList);
                JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.AcquireAssets(Vector2.zero, assetArgs, false));
                // NonAssetArgs is pushed without a condition, as in SendBoatBoxSupply, even when
                // both quest lists are empty.
                NonAssetArgs nassetArgs = NonAssetArgs.New().Set(a.MainQuestChangeList).Set(a.SideQuestChangeList);
                JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));

                JobHelper.PushIf(a.AchievementChangeList, Jobs.ApplyAchievementChange(a.AchievementChangeList));
                JobHelper.PushIf(a.BoatChangeList, Jobs.ApplyTownBoatChange(a.BoatChangeList));
                JobHelper.PushIf(a.GoalItemEventChangeList, Jobs.ApplyGoalItemEventChange(a.GoalItemEventChangeList));
                JobHelper.PushIf(a.GoalAchieveEventChangeList, Jobs.ApplyGoalAchieveEventChange(a.GoalAchieveEventChangeList));
                JobHelper.PushIf(a.BingoChangeList, Jobs.ApplyBingoChange(a.BingoChangeList));

                JobHelper.Push(() => ManagerBase<EventLogManager>.Instance.OnBoatBoxHelpClose(boatRefID, boxNo, EventLogArgs.New(assetArgs, nassetArgs)));
            }
            else
            {
                JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
            }

            JobHelper.PushIf(nextFun, () => nextFun.Do());
        });
    }
    /// <summary>
    /// Supplies an item to a boat box as help. On OK it acquires money, barn, silo, level, ticket
    /// and fame changes together, and applies boat and bingo changes.
    /// </summary>
    public static void SendBoatBoxSupplyItem(int boatRefID, short boxNo, GOAction nextFun)
    {
        // Read before sending and captured by the log job, so the log uses the resident from
        // request time and not from reply time.
        long residentID = ManagerBase<DataManager>.Instance.GetResident().ID;

        ManagerBase<NetworkManager>.Instance.SendToTS(new BoatBoxSupplyHelpReq()
        {
            BoatRef = boatRefID,
            BoxNo = boxNo,
        }).Ack<BoatBoxSupplyHelpAck>((a, context) =>
        {
            if (a.Result == BoatResult.OK)
            {
                AssetArgs assetArgs = AssetArgs.New().Set(a.MoneyChangeList).Set(a.BarnChangeList).Set(a.SiloChangeList).Set(a.LevelChangeList).Set(a.TicketChangeList).Set(a.FameChangeList);
                JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.AcquireAssets(Vector2.zero, assetArgs, false));
                JobHelper.PushIf(a.BoatChangeList, Jobs.ApplyTownBoatChange(a.BoatChangeList));
                JobHelper.PushIf(a.BingoChangeList, Jobs.ApplyBingoChange(a.BingoChangeList));

                JobHelper.Push(() => ManagerBase<EventLogManager>.Instance.OnBoatBoxSupplyHelp(residentID, boatRefID, boxNo, assetArgs));
            }
            else
            {
                JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
            }

            JobHelper.PushIf(nextFun, () => nextFun.Do());
        });
    }
#pragma warning restore 0219, 0168, 0618

#pragma warning disable 0219, 0168, 0618

    /// <summary>
    /// Adds a dweller by reference ID. Success is checked with DwellerResult.Success. Ticket
    /// changes, dweller and mission changes are applied, then any open dweller widgets are
    /// refreshed and the action is logged.
    /// </summary>
    public static void SendDwellerAdd(int dwellerRefID)
    {
        ManagerBase<NetworkManager>.Instance.SendToTS(new DwellerAddReq()
        {
            DwellerRef = dwellerRefID
        }).Ack<DwellerAddAck>((a, context) =>
        {
            if (a.Result == DwellerResult.Success)
            {
                AssetArgs assetArgs = AssetArgs.New().Set(a.TicketChangeList);
                // ApplyAssets is pushed even when the ticket list is empty. SendDwellerUpgrade
                // gates the same list with IsEmpty.
                JobHelper.Push(Jobs.ApplyAssets(assetArgs));

                JobHelper.PushIf(a.DwellerChangeList, Jobs.ApplyDwellerChanges(a.DwellerChangeList));
                JobHelper.PushIf(a.DwellerMissionChangeList, Jobs.ApplyDwellerMissionChanges(a.DwellerMissionChangeList));

                JobHelper.Push(() => { 
                    // Each widget is fetched only after IsWidgetActive confirms it, so the calls
                    // on the fetched widget never run for an inactive widget.
                    if(ManagerBase<WidgetManager>.Instance.IsWidgetActive("Dweller Widget")) {
                        ManagerBase<WidgetManager>.Instance.GetWidget<DwellerWidget>("Dweller Widget").RefreshView(); 
                    }

                    if(ManagerBase<WidgetManager>.Instance.IsWidgetActive("Dweller Order Widget")) {
                        ManagerBase<WidgetManager>.Instance.GetWidget<DwellerOrderWidget>("Dweller Order Widget").ResetDwellerOrderView();
                    }
                });

                JobHelper.Push(() => ManagerBase<EventLogManager>.Instance.OnDwellerAdd(dwellerRefID, assetArgs));

            }
            else
            {
                JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
            }
        });
    }
#pragma warning restore 0219, 0168, 0618

#pragma warning disable 0219, 0168, 0618
    /// <summary>
    /// Upgrades a dweller. groupID is sent as DwellerGroupRef, and only dwellerRefID reaches the
    /// log. Dweller and mission changes are queued before the ticket pickup and the widget refresh.
    /// </summary>
    public static void SendDwellerUpgrade(int groupID, int dwellerRefID)
    {
        ManagerBase<NetworkManager>.Instance.SendToTS(new DwellerUpgradeReq()
        {
            DwellerGroupRef = groupID,
            DwellerRef = dwellerRefID,
        }).Ack<DwellerUpgradeAck>((a, context) =>
        {
            if (a.Result == DwellerResult.Success)
            {
                JobHelper.PushIf(a.DwellerChangeList, Jobs.ApplyDwellerChanges(a.DwellerChangeList));
                JobHelper.PushIf(a.DwellerMissionChangeList, Jobs.ApplyDwellerMissionChanges(a.DwellerMissionChangeList));

                AssetArgs assetArgs = AssetArgs.New().Set(a.TicketChangeList);
                // Ticket changes are shown as acquired at Vector2.zero, and only when the list is
                // not empty.
                JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.AcquireAssets(Vector2.zero, assetArgs, false));

                // The widget refresh mirrors SendDwellerAdd, so both open dweller views show the
                // changes queued above.
                JobHelper.Push(() => { 
                    if(ManagerBase<WidgetManager>.Instance.IsWidgetActive("Dweller Widget")) {
                        ManagerBase<WidgetManager>.Instance.GetWidget<DwellerWidget>("Dweller Widget").RefreshView(); 
                    }

                    if(ManagerBase<WidgetManager>.Instance.IsWidgetActive("Dweller Order Widget")) {
                        ManagerBase<WidgetManager>.Instance.GetWidget<DwellerOrderWidget>("Dweller Order Widget").ResetDwellerOrderView();
                    }
                });

                JobHelper.Push(() => ManagerBase<EventLogManager>.Instance.OnDwellerUpgrade(dwellerRefID, assetArgs));
            }
            else
            {
                JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
            }
        });
    }

#pragma warning restore 0219, 0168, 0618
}
