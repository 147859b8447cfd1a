/*
 * A button for one chat channel. The player's current channel gets the Selectd sprite and is
 * disabled, and every other channel uses RegionLocal. A click asks the server to switch, hides the
 * chat widget's channel tooltip and sets its channelLock.
 */
using UnityEngine;

public class ChatChannelSlot : MonoBehaviour {
	private const string Region0 = "BtBgH60Cyan";
	private const string RegionLocal = "BtBgH60Green";
	private const string Selectd = "BtBgH60Red";
	private QuavaRix.Blueprint.ChatChannel channel;

	public void UpdateView(QuavaRix.Blueprint.ChatChannel channel) {
		this.channel = channel;
		transform.Find("BG").GetComponent<TButtonEnabler>().enableButton = channel.ID != ManagerBase<DataManager>.Instance.chatChannel;
		if(channel.ID == ManagerBase<DataManager>.Instance.chatChannel) {
			transform.Find("BG").GetComponent<UISprite>().spriteName = Selectd;
		}
		else {
			transform.Find("BG").GetComponent<UISprite>().spriteName = RegionLocal;
		}
		transform.Find("Label").GetComponent<UILabel>().text =
			channel.L10N().ChannelName;
	}

	public void OnClickChannel() {
		var widget = ManagerBase<WidgetManager>.Instance.GetWidget<ChatWidget>("Chat Widget");
		// While channelLock is set, clicks on any channel slot are ignored, so only one switch
		// request goes out until the lock is cleared.
		if(widget != null && !widget.channelLock) {
			NetworkHelper.SendChatChannelSwitch(channel.ID);
			widget.OnHideChannelTooltip();
			widget.channelLock = true;
		}
	}
}
