/*
 * Fills one chat row from a ChatMessage: name, level, elapsed time and text. It styles the text by
 * message type and keeps the sender's avatar ID for the info button.
 */
using UnityEngine;

public class ChatSlot : MonoBehaviour {
	private long avatarID;
	private Color32 defaultColor		= new Color32(77, 45, 0, 255);
	private Color32 mineColor			= new Color32(0, 115, 15, 255);
	private Color32 megaphoneColor		= new Color32(255, 0, 255, 255);
	private Color32 specMegaphoneColor	= new Color32(255, 255, 0, 255);
	private Color32 specMegaphoneOutlineColor = new Color32(77, 45, 0, 255);

	public void UpdateView(ChatMessage msg, UIScrollView scrollView) {
		avatarID = msg.senderID;
		// The background shows only for town and global system messages.
		transform.Find("Child/BG").gameObject.SetActive(msg.chatType == ChatType.TOWN_SYSTEM || msg.chatType == ChatType.GLOBAL_SYSTEM);
		transform.Find("Child/User/Name").GetComponent<UILabel>().text = msg.nickname;
		// A level of zero or below leaves the level label blank.
		transform.Find("Child/User/Level/Label").GetComponent<UILabel>().text = msg.level > 0 ? msg.level.ToString() : string.Empty;
		transform.Find("Child/Time").GetComponent<UILabel>().text = StringUtil.GetPastTimeSpanString(ManagerBase<NetworkManager>.Instance.Now, msg.chatAddAt);
		transform.Find("Child/Text").GetComponent<UILabel>().text = msg.message;
		// Each branch sets both the color and the effect style, so a label styled for another
		// message type doesn't keep its old look.
		if(msg.chatType == ChatType.MEGAPHONE) {
			var label = transform.Find("Child/Text").GetComponent<UILabel>();
			label.color = megaphoneColor;
			label.effectStyle = UILabel.Effect.None;
		}
		else if (msg.chatType == ChatType.SPECIALMEGAPHONE) {
			var label = transform.Find("Child/Text").GetComponent<UILabel>();
			label.color = specMegaphoneColor;
			label.effectStyle = UILabel.Effect.Outline8;
			label.effectColor = specMegaphoneOutlineColor;
			label.effectDistance = new Vector2(1.5f, 1.5f);
		}
		else if (msg.chatType == ChatType.TOWN_SYSTEM || msg.chatType == ChatType.GLOBAL_SYSTEM ) {
			var label = transform.Find("Child/Text").GetComponent<UILabel>();
			label.effectStyle = UILabel.Effect.Outline8;
			label.color = Color.white;
			label.effectColor = Color.white;
			label.effectDistance = new Vector2(1.5f, 1.5f);
		}
		else {
			var label = transform.Find("Child/Text").GetComponent<UILabel>();
			// Ordinary messages are green when the sender's ID matches the player's own avatar ID,
			// and brown otherwise.
			label.color = ManagerBase<DataManager>.Instance.GetMyAvatarID() == msg.senderID ? mineColor : defaultColor;
			label.effectStyle = UILabel.Effect.None;
		}
		// Both the row and its level badge get the scroll view, so dragging on either one scrolls
		// the chat list.
		GetComponent<UIDragScrollView>().scrollView = scrollView;
		transform.Find("Child/User/Level").GetComponent<UIDragScrollView>().scrollView = scrollView;

	}

	public void OnClickInfo() {
		// During pond fishing, an alert is shown instead of avatar info, and a sender ID of 0
		// opens nothing.
		if(ManagerBase<UIManager>.Instance.GetCurrentState() == UIState.PondFishing) {
			ManagerBase<WidgetManager>.Instance.Alert(Vector3.zero, AlertMessageType.Info, "PondFishing_Alert_ChangeState");
			return;
		}
		if(avatarID != 0) {
			ManagerBase<UIManager>.Instance.ShowAvatarInfo(avatarID);
		}
	}
}
