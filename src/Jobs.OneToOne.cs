using System.Collections;
using System.Collections.Generic;
using QuavaRix;

public static partial class Jobs
{
	/// <summary>
	/// The answer to the player's one-to-one proposal: accepted, the chat with the one who answered
	/// opens in place of the wait; denied, the wait closes.
	/// </summary>
	public static IEnumerator ApplyOneToOneChatChanges(List<OneToOneChatChangeBase> changes)
	{
		foreach (OneToOneChatChangeBase change in changes)
		{
			OneToOneChatChangeProposeReply reply = change.OneToOneChatChangeProposeReply;
			if (reply == null)
				continue;
			if (reply.Type == OneToOneChatReplyType.Accept)
			{
				ManagerBase<UIManager>.Instance.ChangeToGUIView("OneToOneChat Widget", GUIViewOption.Default, delegate(WidgetBase a)
				{
					(a as OneToOneChatWidget).targetUserID = reply.ReplierId;
				});
			}
			else
			{
				ManagerBase<UIManager>.Instance.ChangeToBasicState();
			}
		}
		yield break;
	}
}
