/*
 * Draws one cargo box of the raft and routes clicks on it to the parent RaftWidget. UpdateSlot
 * picks one of four looks. A null box shows the locked panel with the next unlock level. A closed
 * box shows a check, or the helper's face if someone helped. An open box with a helper shows the
 * helper with a help mark. Any other box shows the column's item, its needed count and the owned
 * count. UpdateSlot also stores column, the per-box rewards and hasEnoughStuffs for the widget to
 * read, so it must run before OnClickSlot uses them.
 */
using QuavaRix;
using QuavaRix.Blueprint;
using UnityEngine;


public class RaftBoxSlot : MonoBehaviour
{
	public RaftBox box = null;
	public RaftColumn column = null;
	/// <summary>
	/// Both rewards are set only for an open box with no helper, as the item's per-unit raft value
	/// times the column's item count.
	/// </summary>
	public int unitRewardCoin = 0;
    public int unitRewardExp = 0;
	/// <summary>
	/// True when the avatar owns at least the column's ItemCount of the item.
	/// </summary>
	public bool hasEnoughStuffs = false;

	public void UpdateSlot(RaftBox box)
	{
		this.box = box;

		if (box == null)
		{
			transform.Find("InActive").gameObject.SetActive(true);
			transform.Find("Active").gameObject.SetActive(false);
			transform.Find("Closed").gameObject.SetActive(false);
			int reqLv = 0;
			// Takes the first record, in enumeration order, whose Lv is above the avatar's level.
			// With records 5, 10, 20 and avatar level 12 this gives 20.
			foreach(var t in BlueprintStorage.Instance.Tables.RaftOrderLevel.Records)
			{
				if( t.Value.Lv > ManagerBase<DataManager>.Instance.GetMyAvatar().Level)
				{
					reqLv = t.Value.Lv;
					break;
				}
			}
			// No higher level exists, so the loop keeps the Lv of the last record enumerated. With
			// records 5, 10, 20 and avatar level 25 this gives 20.
			if (reqLv == 0)
			{
				foreach (var t in BlueprintStorage.Instance.Tables.RaftOrderLevel.Records)
				{
					reqLv = t.Value.Lv;
				}
			}
			transform.Find("InActive/Lv").GetComponent<UILabel>().text = StringUtil.GetLevel(reqLv);
			return;
		}

		if( box.BoxState == RaftBoxState.Closed )
		{
			transform.Find("Active").gameObject.SetActive(false);
			transform.Find("InActive").gameObject.SetActive(false);
			transform.Find("Closed").gameObject.SetActive(true);
			transform.Find("Closed/Checked").gameObject.SetActive(box.HelperId == 0);
			transform.Find("Closed/Helper").gameObject.SetActive(box.HelperId != 0);
			transform.Find("Closed/Helper/Check").gameObject.SetActive(box.HelperId != 0);
			transform.Find("Closed/Helper/Help").gameObject.SetActive(false);
			if (box.HelperId != 0)
			{
				// A placeholder is shown first; the download callback swaps in the real thumbnail
				// only when a texture arrives.
				transform.Find("Closed/Helper").GetComponent<UITexture>().mainTexture = ResourceHelper.GetMiscTexture("BlankProfile");
				GameManager.Tools.DownloadProfileThumbnail(box.HelperId, GOAction<UnityEngine.Texture2D>.New(gameObject).OnLive((Texture2D texture) => {
					if (texture != null)
					{
						transform.Find("Closed/Helper").GetComponent<UITexture>().mainTexture = texture;
					}
				}));
			}
			return;
		}
		// An open box that already has a helper shows the helper with a help mark instead of the
		// check.
		if(box.HelperId != 0)
		{
			transform.Find("Active").gameObject.SetActive(false);
			transform.Find("InActive").gameObject.SetActive(false);
			transform.Find("Closed").gameObject.SetActive(true);
			transform.Find("Closed/Checked").gameObject.SetActive(false);
			transform.Find("Closed/Helper").gameObject.SetActive(true);
			transform.Find("Closed/Helper/Check").gameObject.SetActive(false);
			transform.Find("Closed/Helper/Help").gameObject.SetActive(true);
			transform.Find("Closed/Helper").GetComponent<UITexture>().mainTexture = ResourceHelper.GetMiscTexture("BlankProfile");
			GameManager.Tools.DownloadProfileThumbnail(box.HelperId, GOAction<UnityEngine.Texture2D>.New(gameObject).OnLive((Texture2D texture) => {
				if (texture != null)
				{
					transform.Find("Closed/Helper").GetComponent<UITexture>().mainTexture = texture;
				}
			}));
			return;
		}

		column = ManagerBase<DataManager>.Instance.GetRaft().Columns.Find((RaftColumn obj) =>
		{
			// The column number is the last decimal digit of BoxNo: box 23 belongs to column 3.
			return obj.ColumnNo == (box.BoxNo % 10);
		});

		transform.Find("Active").gameObject.SetActive(true);
		transform.Find("InActive").gameObject.SetActive(false);
		transform.Find("Closed").gameObject.SetActive(false);
		transform.Find("Active/Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetStuffIconTextureById(column.ItemRef);
		transform.Find("Active/Help").gameObject.SetActive(box.HelpState == RaftBoxHelpState.NeedHelp);

		Stuff stuff = BlueprintStorage.Instance.Tables.Stuff[column.ItemRef];
		// For example, RaftCoin 5 and ItemCount 4 give 20 coins for this box.
		unitRewardCoin = stuff.RaftCoin * column.ItemCount;
		unitRewardExp = stuff.RaftExp * column.ItemCount;

		int count = ManagerBase<DataManager>.Instance.GetMyAvatar().StuffStorage.FindItemByRefID(column.ItemRef);
		// Falls back to seed storage when stuff storage holds none, so seed items can fill a box
		// too.
		if (count <= 0)
		{
			count = ManagerBase<DataManager>.Instance.GetMyAvatar().SeedStorage.FindItemByRefID(column.ItemRef);
		}

		hasEnoughStuffs = (count >= column.ItemCount);
		string countStr = string.Format("{0}/{1}", count, column.ItemCount);
		if (hasEnoughStuffs == false)
		{
			// When short, only the owned number is wrapped in an NGUI color tag: owning 3 of 5
			// gives "[FC321D]3[-]/5".
			countStr = string.Format("[FC321D]{0}[-]/{1}", count, column.ItemCount);
		}
		transform.Find("Active/Count").GetComponent<UILabel>().effectColor = new Color(0.3019608f, 0.0f, 0.019607844f, 1.0f);
		transform.Find("Active/Count").GetComponent<UILabel>().text = countStr;
	}

	// On Click
	public void OnClickSlot()
	{
		RaftWidget raftWidget = GetComponentInParent<RaftWidget>();
		if (raftWidget == null)
			return;

		// btnLock on the parent widget blocks all box clicks while it is set.
		if (raftWidget.btnLock == true)
			return;

		if (box == null)
			return;

		// The order of these checks matters. In another player's town, an Active-help box only
		// shows a tip and a helper box does nothing. That means the two helper branches below act
		// only in the player's own town.
		if (ManagerBase<DataManager>.Instance.IsInMyTown() == false && box.HelpState == RaftBoxHelpState.Active)
		{
			ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Info, "ShippingTooltip_TownOwnersBox");
			return;
		}

		if (ManagerBase<DataManager>.Instance.IsInMyTown() == false && box.HelperId != 0)
		{
			return;
		}

		if (box.BoxState == RaftBoxState.Closed && box.HelperId != 0)
		{
			GetComponentInParent<RaftWidget>().OnClickSupportedBox(gameObject);
			return;
		}

        if (ManagerBase<DataManager>.Instance.IsInMyTown() && box.BoxState == RaftBoxState.Open && box.HelperId != 0)
        {
            GetComponentInParent<RaftWidget>().OnClickHelpClose(gameObject);
            return;
        }

		// In the player's own town any remaining box opens; in another town only a box asking for
		// help does.
		if (ManagerBase<DataManager>.Instance.IsInMyTown() || box.HelpState == RaftBoxHelpState.NeedHelp)
		{
			GetComponentInParent<RaftWidget>().OnClickBox(gameObject);
			return;
		}
	}
}
