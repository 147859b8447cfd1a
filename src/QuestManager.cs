/*
 * Holds the client's current main quest, side quest, time order and list of event quests, built
 * from server records through SetQuestData and the Fill methods, and drives the quest widget, NPC
 * quest cues, dialogs and reward screens from them. Each frame Update, when the town is set up and
 * the UI is in a normal or idle state, rechecks item-supply progress against storage and sends
 * throttled event quest and time order sync requests. Player actions go out as NetworkHelper
 * requests, and local quest state changes only later, in the On…Closed handlers and
 * EventQuestRemove. Awake must run before anything touches EventQuestDataList, since it creates
 * that list.
 */
using Core;
using QuavaRix;
using Blueprint = QuavaRix.Blueprint;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuestManager : ManagerBase<QuestManager>, IUpdatable
{
	/// <summary>
	/// Set to true by every path that changes quest state or refreshes the notifications; nothing
	/// in this class sets it back to false.
	/// </summary>
	public bool isUpdated = true;
	public List<EventQuestData> EventQuestDataList { get; set; }
	public MainQuestData MainQuestData { get; set; }
	public TimeOrderData TimeOrderData { get; set; }
	public SideQuestData SideQuestData { get; set; }
	public DateTime lastUpdateTime { get; set; }
	public DateTime lastEventQuestTime { get; set; }
	public DateTime lastTimeOrderTime { get; set; }
	public TimeSpan eventQuestCheckCycle { get; set; }
	public TimeSpan updateCycle { get; set; }
	public TimeSpan updateShortCycle { get; set; }
	/// <summary>
	/// Latest barn or silo change time already handled by UpdateQuestCondition, so an unchanged
	/// storage skips the recheck.
	/// </summary>
	public DateTime lastStuffChanged = new DateTime();

	/// <summary>
	/// Turns the nested condition flags into a 1-based action index: the index rises by one for
	/// each flag in a row that is true, stopping at the first false one. For a main quest with
	/// Cond1 and Cond2 true and Cond3 false the index is 3; with Cond1 false it is 1 whatever the
	/// later flags are. The sync time is stored even when the list is null, which delays the next
	/// event quest sync by a full check cycle from that moment.
	/// </summary>
	public void SetQuestData(MainQuest mainQuest, SideQuest sideQuest, TimeOrder timeOrder, List<EventQuest> eventQuestList, DateTime lastEventQuestSyncAt)
	{
		if (mainQuest != null)
		{
			int action = 1;
			if (mainQuest.Cond1)
			{
				action = 2;
				if (mainQuest.Cond2)
				{
					action = 3;
					if (mainQuest.Cond3) action = 4;
				}
			}
			Instance.FillMainQuestData(mainQuest.MainQuestRef, mainQuest.State, action, mainQuest.Value1, mainQuest.Value2, mainQuest.Value3);
		}
		if (sideQuest != null)
		{
			int action = 1;
			if (sideQuest.Cond1) action = 2;
			Instance.FillSideQuestData(sideQuest.SideQuestRef, sideQuest.State, action, sideQuest.Value1);
		}
		if (eventQuestList != null)
		{
			for (int i = 0; i < eventQuestList.Count; i++)
			{
				EventQuest eq = eventQuestList[i];
				int action = 1;
				if (eq.Cond1)
				{
					action = 2;
					if (eq.Cond2) action = 3;
				}
				QuestManager.Instance.FillEventQuestData(eq.EventQuestRef, eq.State, eq.NpcOrder, action, eq.Value1, eq.Value2);
			}
		}
		if (timeOrder != null)
		{
			Instance.FillTimeOrderData(timeOrder);
		}
		Instance.lastEventQuestTime = lastEventQuestSyncAt;
	}

	/// <summary>
	/// Needs Awake to have run, because the event list is cleared in place rather than replaced.
	/// </summary>
	public void ClearQuests()
	{
		EventQuestDataList.Clear();
		this.MainQuestData = null;
		this.SideQuestData = null;
		this.TimeOrderData = null;
	}

	public override void Awake()
	{
		base.Awake();
		EventQuestDataList = new List<EventQuestData>();
	}

	public override void Start()
	{
		base.Start();

		// The configured minute count gets 0.1 minute added, so a constant of 5 gives a cycle of
		// 5.1 minutes (306 seconds).
		eventQuestCheckCycle = TimeSpan.FromMinutes(BlueprintStorage.Instance.GetConstantInt(Blueprint.ConstantType.EventQuestOccurCheckCycle) + 0.1);
		updateCycle = TimeSpan.FromSeconds(2f);
		updateShortCycle = TimeSpan.FromSeconds(2f);
	}

	public void Update()
	{
		if(!GameManager.IsTownConfigured())
		{
			return;
		}

		// Only Normal and Idle fall through to the checks below. Dialog-like states push
		// lastUpdateTime to now plus updateCycle, and with the 2-second cycles SyncEventQuest then
		// cannot fire until at least 4 seconds after such a state ends. Any other state only
		// pushes the time forward, never back.
		switch (ManagerBase<UIManager>.Instance.GetCurrentState())
		{
			case UIState.Normal:
			case UIState.Idle:
				break;
			case UIState.Cinematic:
			case UIState.GUIView:
			case UIState.Dialog:
				lastUpdateTime = ManagerBase<NetworkManager>.Instance.Now.Add(updateCycle);
				return;
			default:
				if (lastUpdateTime < ManagerBase<NetworkManager>.Instance.Now.Add(updateShortCycle))
				{
					lastUpdateTime = ManagerBase<NetworkManager>.Instance.Now.Add(updateShortCycle);
				}
				return;
		}

		UpdateQuestCondition();
		SyncEventQuest();
		SyncTimeOrder();
	}

	private void UpdateQuestCondition()
	{

		// Uses whichever of the barn and silo change times is later; for example, barn 10:00 and
		// silo 10:05 give 10:05.
		DateTime stuffChange = DataHelper.GetStorage(Blueprint.StuffType.Barn).ChangedAt;
		if (stuffChange < DataHelper.GetStorage(Blueprint.StuffType.Silo).ChangedAt)
		{
			stuffChange = DataHelper.GetStorage(Blueprint.StuffType.Silo).ChangedAt;
		}

		if (lastStuffChanged < stuffChange)
		{
			lastStuffChanged = stuffChange;

			bool QuestStateChange = false;
			QuestStateChange |= CheckStuff(MainQuestData);
			QuestStateChange |= CheckStuff(SideQuestData);

			foreach (EventQuestData eventQuest in EventQuestDataList)
			{
				QuestStateChange |= CheckStuff(eventQuest);
			}

			// Time order progress is only tracked while the order is accepted and not yet expired.
			if (TimeOrderData != null && TimeOrderData.TimeOrder.TimeOrderState == TimeOrderState.Accepted && TimeOrderData.TimeOrder.ExpireAt > ManagerBase<NetworkManager>.Instance.Now)
			{
				QuestStateChange |= CheckTimeOrderStuff(TimeOrderData);
			}

			if (QuestStateChange)
			{
				isUpdated = true;
				// The widget is refreshed only when it exists and is active; inactive widgets pick
				// up the change through isUpdated.
				QuestWidget questWidget = WidgetManager.Instance.GetWidget<QuestWidget>("Quest Widget");
				if (questWidget != null && WidgetManager.Instance.IsWidgetActive("Quest Widget"))
				{
					questWidget.RefreshView();
				}
			}
		}
	}

	/// <summary>
	/// Flips isAction so that it matches whether the required count is held, and returns true only
	/// on a flip. With a count of 5 and 5 held, a false isAction becomes true; if the stock later
	/// drops to 4 it flips back. Quests whose current action is not an item supply never change.
	/// </summary>
	private bool CheckStuff(QuestData data)
	{
		if (data == null)
		{
			return false;
		}

		bool stateChange = false;
		int refId;
		int count;
		int max = 0;
		if (data.IsItemSupply(data.currentActionId))
		{
			string actionType;
			data.GetActionData(data.currentActionId, out actionType, out refId, out count, out max);

			int currentCount = DataManager.Instance.GetMyAvatar().StuffStorage.FindItemByRefID(refId);
			// A zero count in the stuff storage falls back to the seed storage for the same ref
			// id.
			if (currentCount == 0)
			{
				currentCount = DataManager.Instance.GetMyAvatar().SeedStorage.FindItemByRefID(refId);
			}

			if (data.isAction == false && currentCount >= count || data.isAction == true && currentCount < count)
			{
				data.isAction = !data.isAction;
				stateChange = true;
			}
		}

		return stateChange;
	}

	/// <summary>
	/// Closed boxes are skipped; item becomes true when any one open box has its count met, not
	/// only when all of them do. isAction then flips to match item, and the return value reports
	/// whether it flipped.
	/// </summary>
	public bool CheckTimeOrderStuff(TimeOrderData data)
	{
		bool item = false;
		bool stateChange = false;
		foreach (TimeOrderBox s in data.TimeOrder.BoxList)
		{
			if (s.BoxState == TimeOrderBoxState.Closed)
			{
				continue;
			}

			Blueprint.Stuff stuffRef = BlueprintStorage.Instance.Tables.Stuff[s.ItemRef];
			// The storage is chosen from the stuff table's type: barn items come from the stuff
			// storage, all others from the seed storage.
			int currentCount = stuffRef.Type == Blueprint.StuffType.Barn ?  DataManager.Instance.GetMyAvatar().StuffStorage.FindItemByRefID(s.ItemRef) : DataManager.Instance.GetMyAvatar().SeedStorage.FindItemByRefID(s.ItemRef);

			if (s.ItemCount <= currentCount)
			{
				//	数量满足
				item = true;
			}
		}

		if (data.isAction == false && item || data.isAction == true && item == false)
		{
			data.isAction = !data.isAction;
			stateChange = true;
		}

		return stateChange;
	}

	/// <summary>
	/// Runs only in the player's own town and at or above the unlock level. It asks the server for
	/// a new time order when none is held or the held one is closed and past its expiry, and at
	/// most once per minute.
	/// </summary>
	private void SyncTimeOrder()
	{
		if (!DataManager.Instance.IsInMyTown())
		{
			return;
		}
		if (BlueprintStorage.Instance.GetActionPermitLevel(Blueprint.PermitActionType.TimeOrder) > ManagerBase<DataManager>.Instance.GetMyAvatar().Level)
		{
			return;
		}

		if (TimeOrderData == null || (TimeOrderData.TimeOrder.TimeOrderState == TimeOrderState.Closed && TimeOrderData.TimeOrder.ExpireAt < ManagerBase<NetworkManager>.Instance.Now))
		{
			if (lastTimeOrderTime < ManagerBase<NetworkManager>.Instance.Now.AddMinutes(-1))
			{
				NetworkHelper.SendTimeOrderAdd();
				lastTimeOrderTime = ManagerBase<NetworkManager>.Instance.Now;
			}
		}
	}

	private void SyncEventQuest()
	{
		// Nothing happens while lastUpdateTime still has its default value; it first gets a value
		// from Update's blocking-state branches. After that the sync check runs once per
		// updateCycle.
		if (lastUpdateTime != default(DateTime) && lastUpdateTime.Add(updateCycle) < ManagerBase<NetworkManager>.Instance.Now)
		{
			if (!DataManager.Instance.IsInMyTown())
			{
				lastUpdateTime = ManagerBase<NetworkManager>.Instance.Now.Add(updateCycle);
				return;
			}
			if (ManagerBase<UIManager>.Instance.GetCurrentState() != UIState.Normal)
			{
				lastUpdateTime = ManagerBase<NetworkManager>.Instance.Now.Add(updateShortCycle);
				return;
			}
			// The server sync is requested when none has been recorded yet or when more than
			// eventQuestCheckCycle has passed since the last one.
			if (lastEventQuestTime == default(DateTime) || lastEventQuestTime.Add(eventQuestCheckCycle) < ManagerBase<NetworkManager>.Instance.Now)
			{
				NetworkHelper.SendEventQuestSync();
				lastEventQuestTime = ManagerBase<NetworkManager>.Instance.Now;
			}
			// Resetting to now here starts the next updateCycle wait whether or not a sync was
			// sent.
			lastUpdateTime = ManagerBase<NetworkManager>.Instance.Now;
		}
	}

	public override void UnloadGame()
	{
		base.UnloadGame();
		ClearQuests();
	}

	/// <summary>
	/// Replaces the current main quest. When the quest is Opened, isAction starts true if the
	/// success count already reaches the required value; for example, a required 3 with 3 successes
	/// gives true. An unknown ref id is logged and leaves the previous main quest in place.
	/// </summary>
	public MainQuestData FillMainQuestData(int refId, MainQuestState state, int action, int value1, int value2, int value3)
	{
		Blueprint.MainQuest questRef = BlueprintStorage.Instance.Tables.MainQuest[refId];
		if (questRef == null)
		{
			UnityEngine.Debug.LogError("QuestRef is null: " + refId);
			return null;
		}
		MainQuestData quest = new MainQuestData()
		{
			refId = refId,
			state = state
		};
		quest.QuestRef = questRef;
		quest.SetCurrentAction(action, value1, value2, value3);

		// Assigned before MainQuestNpcSetting runs, because that method reads the MainQuestData
		// property rather than the local quest.
		MainQuestData = quest;

		if (quest.state == MainQuestState.Opened)
		{
			int value;
			string actionType;
			int itemId;
			int checkValue = 0;
			quest.GetActionData(quest.currentActionId, out actionType, out itemId, out value, out checkValue);

			int checkCount = quest.GetActionSuccessCount(quest.currentActionId);
			if (value <= checkCount)
			{
				quest.isAction = true;
			}
		}

		MainQuestNpcSetting();
		return quest;
	}

	/// <summary>
	/// Same flow as FillMainQuestData, with a single action value and without the NPC movie step.
	/// </summary>
	public SideQuestData FillSideQuestData(int refId, SideQuestState state, int action, int value1)
	{
		Blueprint.SideQuest questRef = BlueprintStorage.Instance.Tables.SideQuest[refId];
		if (questRef == null)
		{
			UnityEngine.Debug.LogError("QuestRef is null: " + refId);
			return null;
		}
		SideQuestData quest = new SideQuestData()
		{
			refId = refId,
			state = state
		};
		quest.QuestRef = questRef;
		quest.SetCurrentAction(action, value1);

		SideQuestData = quest;

		if (quest.state == SideQuestState.Opened)
		{
			int value;
			string actionType;
			int itemId;
			int checkValue = 0;
			quest.GetActionData(quest.currentActionId, out actionType, out itemId, out value, out checkValue);

			int checkCount = quest.GetActionSuccessCount(quest.currentActionId);
			if (value <= checkCount)
			{
				quest.isAction = true;
			}
		}
		return quest;
	}

	/// <summary>
	/// The new quest goes to the front of the list, so the newest one comes first and FindQuestById
	/// returns it if a ref id is present twice. A Closed quest is built and returned but not
	/// stored. addAt is stamped with the network clock at fill time.
	/// </summary>
	public EventQuestData FillEventQuestData(int refId, EventQuestState state, NpcOrder npcOrder, int action, int value1, int value2)
	{
		Blueprint.EventQuest questRef = BlueprintStorage.Instance.Tables.EventQuest[refId];
		if (questRef == null)
		{
			UnityEngine.Debug.LogError("QuestRef is null: " + refId);
			return null;
		}
		EventQuestData quest = new EventQuestData()
		{
			refId = refId,
			addAt = ManagerBase<NetworkManager>.Instance.Now,
			state = state,
			npcOrder = npcOrder,
		};
		quest.QuestRef = questRef;
		quest.SetCurrentAction(action, value1, value2);

		if (quest.state == EventQuestState.Opened)
		{
			int value;
			string actionType;
			int itemId;
			int checkValue = 0;
			quest.GetActionData(quest.currentActionId, out actionType, out itemId, out value, out checkValue);

			int checkCount = quest.GetActionSuccessCount(quest.currentActionId);
			if (value <= checkCount)
			{
				quest.isAction = true;
			}
		}

		if (state != EventQuestState.Closed)
		{
			EventQuestDataList.Insert(0, quest);
		}
		return quest;
	}

	/// <summary>
	/// The blueprint lookup only validates the ref; when it fails, the old TimeOrderData stays.
	/// </summary>
	public void FillTimeOrderData(TimeOrder timeOrder)
	{
		if (timeOrder == null)
		{
			return;
		}

		Blueprint.TimeOrder questRef = BlueprintStorage.Instance.Tables.TimeOrder[timeOrder.TimeOrderRef];
		if (questRef == null)
		{
			UnityEngine.Debug.LogError("QuestRef is null: " + timeOrder.TimeOrderRef);
			return;
		}
		TimeOrderData quest = new TimeOrderData(timeOrder);

		TimeOrderData = quest;
	}

	/// <summary>
	/// Plays the quest's NPC setting movie for any main quest that is not closed and names one.
	/// </summary>
	public void MainQuestNpcSetting()
	{
		if (MainQuestData != null &&
			MainQuestData.state != MainQuestState.Closed &&
			!string.IsNullOrEmpty(MainQuestData.QuestRef.NpcSetting))
		{
			TutorialBase.PlayMovie(MainQuestData.QuestRef.NpcSetting, true);
		}
	}

	/// <summary>
	/// Refreshes the widget, then the cue above the opening NPC of each held quest, and finally the
	/// time order icon and cue.
	/// </summary>
	public void UpdateQuestNotification()
	{
		isUpdated = true;
		QuestWidget questWidget = WidgetManager.Instance.GetWidget<QuestWidget>("Quest Widget");
		if (questWidget != null && WidgetManager.Instance.IsWidgetActive("Quest Widget"))
		{
			questWidget.RefreshView();
		}

		if (MainQuestData != null)
		{
			NPC npc = NPCManager.Instance.GetNPC(MainQuestData.OpenNpcID);
			UpdateQuestCue(npc);
		}
		if (SideQuestData != null)
		{
			NPC npc = NPCManager.Instance.GetNPC(SideQuestData.OpenNpcID);
			UpdateQuestCue(npc);
		}
		if (EventQuestDataList != null)
		{
			foreach (EventQuestData data in EventQuestDataList)
			{
				NPC npc = NPCManager.Instance.GetNPC(data.OpenNpcID);
				UpdateQuestCue(npc);
			}
		}

		UpdateTimeOrder();
	}

	/// <summary>
	/// Refreshes only the NPC tied to the given quest; used after a single quest closes or is
	/// removed.
	/// </summary>
	public void UpdateQuestNotification(QuestData data)
	{
		isUpdated = true;
		QuestWidget questWidget = WidgetManager.Instance.GetWidget<QuestWidget>("Quest Widget");
		if (questWidget != null && WidgetManager.Instance.IsWidgetActive("Quest Widget"))
		{
			questWidget.RefreshView();
		}

		NPC npc = NPCManager.Instance.GetNPC(data.OpenNpcID);
		UpdateQuestCue(npc);
	}

	/// <summary>
	/// Removes the cue from every NPC, so a later UpdateQuestNotification rebuilds cues from
	/// scratch.
	/// </summary>
	public void ClearQuestNotification()
	{
		List<NPC> list = NPCManager.Instance.GetNPCList();
		foreach (NPC npc in list)
		{
			npc.GetComponent<CharacterWidgetHolder>().Despawn(CharacterUI3D.QuestCue);
		}
	}

	public EventQuestData FindQuestById(int refId)
	{
		return EventQuestDataList.Find(delegate (EventQuestData data)
		{
			return data.refId == refId;
		});
	}

	/// <summary>
	/// Tries the main quest first, then the side quest, then the event quests from newest to
	/// oldest, and opens a dialog for the first one that has talk for this NPC. The loop stops and
	/// returns false at the first locked event quest, so event quests after it are not tried.
	/// </summary>
	public bool TryQuestTalk(Identity identity)
	{
		if (!DataManager.Instance.IsInMyTown())
		{
			return false;
		}

		NPC npc = identity.GetComponent<NPC>();
		NpcData npcData = npc.GetNpcData();
		int npcId = npcData.npcRef.ID;

		if (TryQuestTalk(identity, MainQuestData, npcId))
		{
			return true;
        }

		if (TryQuestTalk(identity, SideQuestData, npcId))
        {
            return true;
        }
		for (int i = 0; i < EventQuestDataList.Count; i++)
		{
			EventQuestData eventQuest = EventQuestDataList[i];
			if (eventQuest.isLock)
			{
				return false;
			}

			if (TryQuestTalk(identity, eventQuest, npcId))
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// The UI is switched to the dialog state before the dialog widget is fetched and filled, and
	/// the text comes from the talk state for this NPC.
	/// </summary>
	private bool TryQuestTalk(Identity identity, QuestData data, int npcId)
	{
		if (data == null)
		{
			return false;
		}
		
		QuestTalkState s = data.GetTalkState(npcId);
		if (s == QuestTalkState.None)
		{
			return false;
		}

		Talk talk = identity.GetComponent<Talk>();
		UIManager.Instance.ChangeState(new UIStateDialog(talk, identity));
		DialogWidget dialogWidget = WidgetManager.Instance.GetWidget<DialogWidget>("Dialog Widget");
		dialogWidget.SetEmptyView();
		dialogWidget.SetQuestData(data);
		dialogWidget.SetText(data.GetTalkString(s));

		return true;
	}

	/// <summary>
	/// Chooses the close path by the quest's runtime type; other QuestData types are ignored.
	/// </summary>
	public void CloseQuest(QuestData questData)
	{
		if (questData is MainQuestData)
		{
			CloseMainQuest((MainQuestData)questData);
		}
		else if (questData is SideQuestData)
		{
			CloseSideQuest((SideQuestData)questData);
		}
		else if (questData is EventQuestData)
		{
			CloseEventQuest((EventQuestData)questData);
		}
	}

	/// <summary>
	/// Returns true as soon as the reward screen is shown. The close request goes to the server
	/// only from the reward screen's callback, after the quest's movie has been started, and the
	/// local quest stays unchanged until OnMainQuestClosed.
	/// </summary>
	public bool CloseMainQuest(MainQuestData quest)
	{
		if (quest != null && quest.IsClosable() && !quest.isLock)
		{
			UIManager.Instance.ShowQuestReward(quest, () =>
			{
				if (!string.IsNullOrEmpty(quest.QuestRef.MovieName))
				{
					TutorialBase.PlayMovie(quest.QuestRef.MovieName, false);
				}

				NetworkHelper.SendMainQuestClose(quest.refId);
			});
			return true;
		}
		return false;
	}

	/// <summary>
	/// Same as CloseMainQuest without a movie; local state changes in OnSideQuestClosed.
	/// </summary>
	public bool CloseSideQuest(SideQuestData quest)
	{
		if (quest != null && quest.IsClosable() && !quest.isLock)
		{
			UIManager.Instance.ShowQuestReward(quest, () =>
			{
				NetworkHelper.SendSideQuestClose(quest.refId);
			});
			return true;
		}
		return false;
	}

	/// <summary>
	/// Same as CloseSideQuest; the quest stays in the list until OnEventQuestClosed removes it.
	/// </summary>
	public bool CloseEventQuest(EventQuestData quest)
	{
		if (quest != null && quest.IsClosable() && !quest.isLock)
		{
			UIManager.Instance.ShowQuestReward(quest, () =>
			{
				NetworkHelper.SendEventQuestClose(quest.refId);
			});
			return true;
		}

		return false;
	}

	public void EventQuestRemove(int questRef)
	{
		EventQuestData data = QuestManager.Instance.FindQuestById(questRef);
		if (data == null)
		{
			return;
		}

		EventQuestRemove(data);
	}

	/// <summary>
	/// Closable quests are kept so they can still be turned in. For any other quest, the remove
	/// request is sent, the quest is dropped from the list and closed locally, and its NPC is sent
	/// off before the cue is refreshed.
	/// </summary>
	public void EventQuestRemove(EventQuestData data)
	{
		if (data.IsClosable())
		{
			return;
		}

		NetworkHelper.SendEventQuestRemove(data.refId);
		EventQuestDataList.Remove(data);
		data.SetClose();

		NPC npc = NPCManager.Instance.GetNPC(data.OpenNpcID);
		if (npc != null)
		{
			ManagerBase<AgentManager>.Instance.ChangeState(npc.identity.instanceID, "OutdoorFixed_RunAndDisappear");
		}

		UpdateQuestNotification(data);
	}
    
	/// <summary>
	/// The time order icon is refreshed even when the widget is inactive or no time order is held.
	/// </summary>
	public void UpdateTimeOrder()
	{
		QuestWidget questWidget = WidgetManager.Instance.GetWidget<QuestWidget>("Quest Widget");
		if (questWidget != null)
		{
			questWidget.RefreshTimeOrderIcon();
		}

		if(TimeOrderData != null)
		{ 
			Blueprint.TimeOrder timeOrderRef = BlueprintStorage.Instance.Tables.TimeOrder[TimeOrderData.TimeOrder.TimeOrderRef];

			NPC npc = NPCManager.Instance.GetNPC(timeOrderRef.NpcID);
			UpdateQuestCue(npc);
		}

		isUpdated = true;

    }

    /// <summary>
    /// Acts only when the id matches the current main quest; stale or unknown ids are ignored.
    /// </summary>
    public void OnMainQuestClosed(int questRef)
	{
		if(MainQuestData != null && MainQuestData.refId == questRef)
		{
			OnMainQuestClosed(MainQuestData);
		}
	}

	public void OnMainQuestClosed(MainQuestData data)
	{
		if (data == null)
		{
			return;
		}

		data.SetClose();
		UpdateQuestNotification(data);
	}

	public void OnSideQuestClosed(int questRef)
	{
		if (SideQuestData != null && SideQuestData.refId == questRef)
		{
			OnSideQuestClosed(SideQuestData);
		}
	}

	public void OnSideQuestClosed(SideQuestData data)
	{
		if (data == null)
		{
			return;
		}

		data.SetClose();
		UpdateQuestNotification(data);
	}

	public void OnEventQuestClosed(int eventRefId)
	{
		OnEventQuestClosed(FindQuestById(eventRefId));
	}

	/// <summary>
	/// Removed from the list before the cue refresh, so UpdateQuestCue only sees the remaining
	/// event quests for that NPC.
	/// </summary>
	public void OnEventQuestClosed(EventQuestData data)
	{
		if (data == null)
		{
			return;
		}

		EventQuestDataList.Remove(data);

		NPC npc = NPCManager.Instance.GetNPC(data.OpenNpcID);
		if (npc != null)
		{
			ManagerBase<AgentManager>.Instance.ChangeState(npc.identity.instanceID, "OutdoorFixed_RunAndDisappear");
		}

		data.SetClose();
		UpdateQuestNotification(data);
	}

	/// <summary>
	/// Only the current main quest sends NPC talk; locked quests and any other quest are ignored.
	/// </summary>
	public void NpcTalk(int npcId, QuestData data)
	{
		if(data == null)
		{
			return;
		}

		if(data.isLock)
		{
			return;
		}

		if (data != MainQuestData)
		{
			return;
		}

		NetworkHelper.MainQuestSendNpcTalk(npcId, data.refId);
	}

	public void NpcOrderSupply(int npcId, QuestData quest)
	{
		StorageStuffData stuffStorage = DataManager.Instance.GetMyAvatar().StuffStorage;
		StorageStuffData seedStorage = DataManager.Instance.GetMyAvatar().SeedStorage;

		if (quest == null)
		{
			return;
		}

		if(quest.isLock)
		{
			return;
		}

		int itemRef;
		int count;
		int max = 0;
		string actionType;
		quest.GetActionData(quest.currentActionId, out actionType, out itemRef, out count, out max);

		Blueprint.Stuff stuffRef = BlueprintStorage.Instance.Tables.Stuff[itemRef];
		int currentCount = stuffRef.Type == Blueprint.StuffType.Barn ? DataManager.Instance.GetMyAvatar().StuffStorage.FindItemByRefID(itemRef) : DataManager.Instance.GetMyAvatar().SeedStorage.FindItemByRefID(itemRef);

		// When handing over the exact amount held of a crop that has none planted on the farm, a
		// seed confirm is shown first and the request is sent from its callback. For example, a
		// requirement of 3 with 3 held and no such crop growing asks first, while 4 held sends at
		// once.
		if (currentCount == count && BlueprintStorage.Instance.Tables.Crop.Records.ContainsKey(itemRef) && !FarmManager.Instance.IsExistCrop((itemRef)))
		{
			MaterialItem fi = new MaterialItem();
			fi.ItemRef = itemRef;
			WidgetManager.Instance.CropSeedConfirm(null, new List<int> { fi.ItemRef }, GOAction.New().OnAlways(() =>
			{
				if (quest is MainQuestData)
				{
					NetworkHelper.SendMainQuestNpcOrderSupply(npcId, quest.refId);
				}
				else
				{
					NetworkHelper.SendEventQuestNpcOrderSupply(npcId, quest.refId);
				}
			}));
		}
		else
		{
			// Any quest that is not a main quest is sent as an event quest order supply.
			if (quest is MainQuestData)
			{
				NetworkHelper.SendMainQuestNpcOrderSupply(npcId, quest.refId);
			}
			else
			{
				NetworkHelper.SendEventQuestNpcOrderSupply(npcId, quest.refId);
			}
		}
	}

	/// <summary>
	/// Any quest that is neither main nor side is accepted as an event quest.
	/// </summary>
	public void AcceptQuest(QuestData quest)
	{
		if (quest == null)
		{
			return;
		}

		if (!quest.IsOpenable())
		{
			return;
		}

		if(quest.isLock)
		{
			return;
		}

		if (quest is MainQuestData)
		{
			NetworkHelper.SendMainQuestAccept(quest.refId);
		}
		else if (quest is SideQuestData)
		{
			NetworkHelper.SendSideQuestAccept(quest.refId);
		}
		else
		{
			NetworkHelper.SendEventQuestAccept(quest.refId);
		}
	}

	/// <summary>
	/// A closable quest opens the reward flow only when called from the dialog. Otherwise isAction
	/// is set true whether or not the dialog called, and the quest info is shown only when it did.
	/// </summary>
	public void OnMainQuestAction(MainQuestData quest, bool callByDialog)
	{
		if (quest == null)
		{
			return;
		}

		if (quest.IsClosable())
		{
			if (callByDialog)
			{
				UIManager.Instance.ShowQuestReward(quest, () =>
				{
					if (!string.IsNullOrEmpty(quest.QuestRef.MovieName))
					{
						TutorialBase.PlayMovie(quest.QuestRef.MovieName, false);
					}

					NetworkHelper.SendMainQuestClose(quest.refId);
				});
			}
		}
		else
		{
			quest.isAction = true;
			if (callByDialog)
			{
				UIManager.Instance.ShowQuestInfo(quest);
			}
		}
	}

	public void OnSideQuestAction(SideQuestData data, bool callByDialog)
	{
		if (data == null)
		{
			return;
		}

		if (data.IsClosable())
		{
			if (callByDialog)
			{
				UIManager.Instance.ShowQuestReward(data, () =>
				{
					NetworkHelper.SendSideQuestClose(data.refId);
				});
			}
		}
		else
		{
			data.isAction = true;
			if (callByDialog)
			{
				UIManager.Instance.ShowQuestInfo(data);
			}
		}
	}

	/// <summary>
	/// Unlike the main and side variants, this always shows UI, since it has no dialog flag.
	/// </summary>
	public void OnEventQuestAction(EventQuestData data)
	{
		if (data == null)
		{
			return;
		}

		if (data.IsClosable())
		{
			UIManager.Instance.ShowQuestReward(data, () =>
			{
				NetworkHelper.SendEventQuestClose(data.refId);
			});
		}
		else
		{
			UIManager.Instance.ShowQuestInfo(data);
		}
	}

	public void OnEventQuestAccepted(EventQuestData data)
	{
		if (data == null)
		{
			return;
		}

		UIManager.Instance.ShowQuestInfo(data);
	}
    


	/// <summary>
	/// A coroutine that finishes in its first step. Cues are cleared before they are rebuilt, so
	/// NPCs that no longer have a quest lose theirs; outside the player's own town all cues are
	/// only cleared.
	/// </summary>
	public IEnumerator UpdateQuestNpcs()
	{
		if (ManagerBase<DataManager>.Instance.IsInMyTown())
		{
			isUpdated = true;
			SpawnEventQuestNpcs();
			ClearQuestNotification();
			UpdateQuestNotification();
		}
		else
		{
			ClearQuestNotification();
		}
		yield break;
	}

	/// <summary>
	/// Moves the agent of each event quest's opening NPC into the event quest state.
	/// </summary>
	void SpawnEventQuestNpcs()
	{
		foreach (EventQuestData eventQuest in EventQuestDataList)
		{
			if (eventQuest != null)
			{
				AgentData agent = NTAgentHelper.GetAgent(eventQuest.OpenNpcID);
				ManagerBase<AgentManager>.Instance.ChangeState(agent.agentID, "OutdoorFixed_EventQuest");
			}
		}
	}

	/// <summary>
	/// Chooses the cue by priority: an openable main quest for this NPC, then an accepted and
	/// unexpired time order whose NPC this is, then any openable event quest for it. With none of
	/// these the cue is removed.
	/// </summary>
	public void UpdateQuestCue(NPC npc)
	{
		if (!DataManager.Instance.IsInMyTown()) 
		{
			return;
		}

		if(npc == null)
		{
			return;
		}

		if(MainQuestData != null && MainQuestData.IsOpenable() && MainQuestData.OpenNpcID == npc.identity.refID)
		{
			npc.GetComponent<CharacterWidgetHolder>().SpawnQuestCue();
			return;
        }
		else if(TimeOrderData != null && TimeOrderData.TimeOrder.TimeOrderState == TimeOrderState.Accepted && TimeOrderData.TimeOrder.ExpireAt > ManagerBase<NetworkManager>.Instance.Now)
		{
			Blueprint.TimeOrder timeOrderRef = BlueprintStorage.Instance.Tables.TimeOrder[TimeOrderData.TimeOrder.TimeOrderRef];
			if (timeOrderRef != null && timeOrderRef.NpcID == npc.identity.refID)
			{
				npc.GetComponent<CharacterWidgetHolder>().SpawnQuestCue();
				return;
			}
		}

		var eventQuest = EventQuestDataList.Find(
			data => data.IsOpenable() && data.OpenNpcID == npc.identity.refID
			);
		if (eventQuest != null)
		{
			npc.GetComponent<CharacterWidgetHolder>().SpawnQuestCue();
			return;
		}
		else
		{
			npc.GetComponent<CharacterWidgetHolder>().Despawn(CharacterUI3D.QuestCue);
		}
	}

	/// <summary>
	/// Locks only the first event quest with this ref id, which is the newest one.
	/// </summary>
	public void LockQuest(int questRefID)
	{
		EventQuestData eq = FindQuestById(questRefID);
		if(eq != null)
		{
			eq.isLock = true;
		}
	}

	public void UnlockQuest(int questRefID)
	{
		EventQuestData eq = FindQuestById(questRefID);
		if (eq != null)
		{
			eq.isLock = false;
		}
	}

	/// <summary>
	/// Changes the lock only when the ref matches the held time order.
	/// </summary>
	public void LockTimeOrder(int timeOrderRefID)
	{
		if(TimeOrderData.TimeOrder.TimeOrderRef == timeOrderRefID)
		{
			TimeOrderData.isLock = true;
		}
	}

	public void UnlockTimeOrder(int timeOrderRefID)
	{
		if (TimeOrderData.TimeOrder.TimeOrderRef == timeOrderRefID)
		{
			TimeOrderData.isLock = false;
		}
	}

	/// <summary>
	/// Only an opened main quest reacts. The action type matches when its text equals the enum
	/// name, and an item ref of 0 accepts any facility; for example, with itemRef 0 every facility
	/// of that action type sends the request.
	/// </summary>
	public void SendFacilityMainQuestAction(int facilityNo, int facilityRef, Blueprint.MainQuestActionType actionType)
	{
		if (MainQuestData != null && MainQuestData.IsOpened())
		{
			string questActionType;
			int itemRef;
			int count;
			int max;
			MainQuestData.GetActionData(MainQuestData.currentActionId, out questActionType, out itemRef, out count, out max);
			if (questActionType == actionType.ToString())
			{
				if (itemRef == 0 || itemRef == facilityRef)
				{
					NetworkHelper.SendMainQuestFacilityAction(facilityNo, MainQuestData.refId);
				}
			}
		}
	}
}
