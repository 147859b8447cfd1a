/*
 * Fills one friend recommendation row and opens that avatar's info on request. UpdateView writes
 * the nickname, level points, time since last login and profile picture, and wires the add button.
 * OnClickInfo uses the avatarId that UpdateView stored.
 */
using System;
using LitJson;
using UnityEngine;
using Core;
using QuavaRix;

using QuavaRix.Blueprint;

public class FriendRecommendSlot : MonoBehaviour
{
	public long avatarId = 0;
	public string friendName = string.Empty;
	public void UpdateView(FriendRecommendation friend, EventDelegate onAddFriend, bool existFriend)
	{
		avatarId = friend.AvatarId;
        friendName = friend.Nickname;
		
        Transform view 			= transform.Find ("FriendView");
		UILabel 	userName 	= view.Find ("UserName").GetComponent<UILabel> ();
		UILabel 	starCount	= view.Find ("Star/Label").GetComponent<UILabel> ();
		UILabel		connectAt 	= view.Find ("ConnectAt").GetComponent<UILabel> ();

		userName.text 	= friend.Nickname;
		starCount.text 	= friend.LevelPoint.ToNumberString();

		// Time since last login is measured against NetworkManager's Now and shown as a short
		// "ago" string.
		TimeSpan 	ts 	= ManagerBase<NetworkManager>.Instance.Now - friend.LastLoginAt;
		connectAt.text 	= StringUtil.GetUIString("Time_Ago", StringUtil.GetShortTimeSpanString(ts, false));

		Transform addT = transform.Find ("Add");
		UIButton add = addT.GetComponent<UIButton> ();
		// The add button is shown only for non-friends; its enabler is switched on and the wait
		// sprite stopped, so the button starts enabled with no wait animation.
		add.gameObject.SetActive (!existFriend);
		addT.GetComponent<TButtonEnabler> ().enableButton = true;
		addT.GetComponent<TWaitSprite> ().Stop ();

		if (!existFriend) {
			// The delegate's first parameter is bound to this slot's gameObject, and
			// EventDelegate.Set replaces any earlier onClick handlers.
			onAddFriend.parameters [0] = new EventDelegate.Parameter () {
				obj = this,
				field = "gameObject"
			};
			EventDelegate.Set (add.onClick, onAddFriend);
		}

		// The blank profile texture is set first, and the downloaded thumbnail replaces it only
		// when non-null.
		view.transform.Find("Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetMiscTexture("BlankProfile");

		GameManager.Tools.DownloadProfileThumbnail (friend.AvatarId, GOAction<Texture2D>.New (view.gameObject).OnLive (a => {
			if (a != null) {
				view.transform.Find("Icon").GetComponent<UITexture>().mainTexture = a;
			}
		}));
	}

	public void OnClickInfo() {
		ManagerBase<WidgetManager>.Instance.ShowAvatarInfo(avatarId, false, true);
	}	
}
