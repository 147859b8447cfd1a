using System;
using UnityEngine;

/// <summary>
/// Right-side buttons of the HUD: chatting and emotion. The chat button marks lines that came
/// after the chat was last opened: "NewT" for the town channel, "New" for the others. The marks
/// are redrawn when the menu shows and when the chat is opened.
/// </summary>
public class MainHUDRSideMenu : MonoBehaviour {

	/// <summary>
	/// When the chat was last opened, by the server's clock (town lines) and by the device's
	/// (global lines are stamped with it).
	/// </summary>
	private DateTime lastChatTime = DateTime.MinValue;
	private DateTime lastChatLocalTime = DateTime.MinValue;

	public void Show() {
		GetChattingTarget().gameObject.SetActive(true);
		GetEmotionTarget().gameObject.SetActive(DataManager.Instance.IsInMyTown() || DataManager.Instance.GetTown().ID != -1);
		UpdateNewChatIcon();
	}

	/// <summary>
	/// The chat is read up to now.
	/// </summary>
	public void UpdateLastChatTime() {
		lastChatTime = ManagerBase<NetworkManager>.Instance.Now;
		lastChatLocalTime = DateTime.Now;
	}

	public void UpdateNewChatIcon() {
		ChatWidget chat = ManagerBase<WidgetManager>.Instance.GetWidget<ChatWidget>("Chat Widget");
		bool newTown = chat != null && chat.townChat.lastUpdatedAt > lastChatTime;
		bool newOther = chat != null && chat.globalChat.lastUpdatedAt > lastChatLocalTime;
		Transform chatting = GetChattingTarget();
		chatting.Find("NewT").gameObject.SetActive(newTown);
		chatting.Find("New").gameObject.SetActive(!newTown && newOther);
	}

	public Transform GetChattingTarget() {
		return transform.Find("RSafe/H/Chatting");
	}

	public Transform GetEmotionTarget() {
		return transform.Find("RSafe/H/Emotion");
	}
}
