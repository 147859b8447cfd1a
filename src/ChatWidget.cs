using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Side chat panel. Tab 0 shows the town and channel lines, oldest first; tab 1 the visitors
/// (VisitorView). A sent line locks the send button until the server's next allowed send time;
/// a channel switch locks the channel list until the server answers.
/// </summary>
public class ChatWidget : PopupBaseSlideH
{
	public GameObject channelSlotPrefab;
	public GameObject chatSlotPrefab;
	public UIGrid lineGrid;
	public UIScrollView lineScrollView;

	/// <summary>
	/// Set while a channel switch waits for its reply; RefreshChatChannel clears it.
	/// </summary>
	public bool channelLock;

	public readonly TownChatData townChat = new TownChatData();
	public readonly GlobalChatData globalChat = new GlobalChatData();

	private bool sendLock;
	private DateTime canSendAt;
	private string sentMessage;

	protected override void Start()
	{
		base.Start();
		SetupViewTransform(transform.Find("Child"));
	}

	protected override void OnUpdateView()
	{
		SetTab(ManagerBase<UIManager>.Instance.GetTabIndex(UITabs.Chat));
		UpdateChannelName();
		UpdateLines();
		viewTransform.Find("Chat/ChannelTooltip").gameObject.SetActive(false);
	}

	/// <summary>
	/// Counts down the send lock while the panel is open.
	/// </summary>
	protected override void OnUpdateState()
	{
		if (!sendLock)
		{
			return;
		}
		TimeSpan left = canSendAt - ManagerBase<NetworkManager>.Instance.Now;
		if (left <= TimeSpan.Zero)
		{
			ChannelLockView(false, canSendAt);
			return;
		}
		viewTransform.Find("Chat/Send/Time").GetComponent<UILabel>().text = Mathf.CeilToInt((float)left.TotalSeconds).ToString();
	}

	private void SetTab(int index)
	{
		ManagerBase<UIManager>.Instance.SetTabIndex(UITabs.Chat, index);
		viewTransform.Find("Chat").gameObject.SetActive(index == 0);
		viewTransform.Find("Visitors").gameObject.SetActive(index != 0);
		viewTransform.Find("Tabs/0/On").gameObject.SetActive(index == 0);
		viewTransform.Find("Tabs/1/On").gameObject.SetActive(index != 0);
	}

	private void UpdateChannelName()
	{
		QuavaRix.Blueprint.ChatChannel channel = BlueprintStorage.Instance.Tables.ChatChannel[ManagerBase<DataManager>.Instance.chatChannel];
		viewTransform.Find("Chat/Channel/Label").GetComponent<UILabel>().text = channel != null ? channel.L10N().ChannelName : string.Empty;
	}

	/// <summary>
	/// The town and global lines merged by the time they came in, one ChatSlot row each, oldest
	/// first.
	/// </summary>
	public void UpdateLines()
	{
		List<ChatMessage> lines = new List<ChatMessage>(townChat.buffer);
		lines.AddRange(globalChat.buffer);
		lines.Sort((a, b) => a.chatAddAt.CompareTo(b.chatAddAt));

		for (int i = 0; i < lines.Count; i++)
		{
			Transform row = lineGrid.transform.Find(i.ToString("D3"));
			if (row == null)
			{
				row = NGUITools.AddChild(lineGrid.gameObject, chatSlotPrefab).transform;
				row.name = i.ToString("D3");
			}
			row.gameObject.SetActive(true);
			row.GetComponent<ChatSlot>().UpdateView(lines[i], lineScrollView);
		}
		for (int i = lines.Count; i < lineGrid.transform.childCount; i++)
		{
			lineGrid.transform.GetChild(i).gameObject.SetActive(false);
		}
		lineGrid.Reposition();
	}

	public void OnClickSend()
	{
		if (!IsExpanded() || sendLock)
		{
			return;
		}
		UIInput input = viewTransform.Find("Chat/Input").GetComponent<UIInput>();
		string message = input.value.Trim();
		if (message.Length == 0)
		{
			return;
		}
		sentMessage = message;
		NetworkHelper.SendChatChannelSend(message);
		input.value = string.Empty;
	}

	/// <summary>
	/// Locks or unlocks sending; a lock lasts until canSendAt. The server locks sending when it has
	/// taken a line, so the line just sent joins the channel's history then.
	/// </summary>
	public void ChannelLockView(bool isLock, DateTime canSendAt)
	{
		if (isLock && sentMessage != null)
		{
			MyAvatarData avatar = ManagerBase<DataManager>.Instance.GetMyAvatar();
			globalChat.Add(avatar.ID, avatar.Nickname, sentMessage, avatar.Level, ChatType.GLOBAL);
			sentMessage = null;
			UpdateLines();
		}
		this.sendLock = isLock;
		this.canSendAt = canSendAt;
		viewTransform.Find("Chat/Send").GetComponent<TButtonEnabler>().enableButton = !isLock;
		viewTransform.Find("Chat/Send/Time").gameObject.SetActive(isLock);
	}

	public void OnClickChannel()
	{
		Transform tooltip = viewTransform.Find("Chat/ChannelTooltip");
		if (tooltip.gameObject.activeSelf)
		{
			OnHideChannelTooltip();
			return;
		}
		tooltip.gameObject.SetActive(true);
		UpdateChannelSlots();
	}

	private void UpdateChannelSlots()
	{
		UIGrid grid = viewTransform.Find("Chat/ChannelTooltip/Grid").GetComponent<UIGrid>();
		foreach (QuavaRix.Blueprint.ChatChannel channel in BlueprintStorage.Instance.Tables.ChatChannel.Records.Values)
		{
			Transform slot = grid.transform.Find(channel.ID.ToString());
			if (slot == null)
			{
				slot = NGUITools.AddChild(grid.gameObject, channelSlotPrefab).transform;
				slot.name = channel.ID.ToString();
			}
			slot.GetComponent<ChatChannelSlot>().UpdateView(channel);
		}
		grid.Reposition();
	}

	public void OnHideChannelTooltip()
	{
		viewTransform.Find("Chat/ChannelTooltip").gameObject.SetActive(false);
	}

	/// <summary>
	/// The server took the channel switch: the list is unlocked and shows the new channel.
	/// </summary>
	public void RefreshChatChannel()
	{
		channelLock = false;
		if (viewTransform == null)
		{
			return;
		}
		UpdateChannelName();
		if (viewTransform.Find("Chat/ChannelTooltip").gameObject.activeSelf)
		{
			UpdateChannelSlots();
		}
	}

	public void OnClickTab(GameObject tab)
	{
		SetTab(int.Parse(tab.name));
	}

	public void OnClickReturnChat()
	{
		SetTab(0);
	}

	public void OnClickClose()
	{
		if (!IsExpanded())
		{
			return;
		}
		Hide();
	}

	public void OnNavigateBack()
	{
		if (viewTransform.Find("Chat/ChannelTooltip").gameObject.activeSelf)
		{
			OnHideChannelTooltip();
			return;
		}
		OnClickClose();
	}
}
