/*
 * One row of the fame reward list. UpdateView shows the fame's icon and name, links drags to the
 * shared scroll view, and fills the row's reward slots with ticket rewards followed by at most one
 * payment bonus slot. Each slot's GameObject name holds either a ticket ref or the bonus percent,
 * and ShowToolTip parses it back to pick a ticket description or the payment bonus text.
 */
using System.Collections.Generic;
using UnityEngine;
using QuavaRix;
using QuavaRix.Blueprint;

public class FameRewardSlot : UnityEngine.MonoBehaviour {
	public UITable rewardTable;

	List<RewardItem> rewardList;
	private int itemRefID = 0;

	public void UpdateView(Fame data, UIScrollView scrollView, FamePaymentBonus percent) {
		Transform childView = transform.Find("Child");

		// Lets drags on this row scroll the list that contains it.
		childView.GetComponent<UIDragScrollView>().scrollView = scrollView;


		childView.transform.Find("FameIcon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetItemIconTextureByName(data.FameIcon);

		childView.transform.Find("Label").GetComponent<UILabel>().text = data.L10N().ExtName;

		var rewardSlots = rewardTable.GetChildList();

		rewardList = data.RewardTicket;

		if(rewardList != null)
		{
			// For example, 1 ticket, a 5 percent bonus and 3 slots give the ticket in slot 0, a
			// tinted "5%" in slot 1, and slot 2 hidden. The bonus is cleared after use, so it
			// fills only one slot.
			for(int i=0; i<rewardSlots.Count; i++)
			{
				if(rewardList.Count > i)
				{
					RewardItem slotData = rewardList[i];
					Ticket ticketData = BlueprintStorage.Instance.Tables.Ticket[slotData.ItemRef];

					rewardSlots[i].name = slotData.ItemRef.ToString();


					rewardSlots[i].Find("Texture").GetComponent<UITexture>().mainTexture = ResourceHelper.GetTicketIconTextureByTicketRef(ticketData);
					rewardSlots[i].Find("Label").GetComponent<UILabel>().text = slotData.Count.ToString();
					rewardSlots[i].Find("TopLabel").GetComponent<UILabel>().text = string.Empty;
				}
				else if(percent != null && percent.Percent != 0){
					// ShowToolTip looks up this percent as a ticket ref. Only when that lookup
					// yields null is the payment description shown, with the percent as its
					// argument.
					rewardSlots[i].name = percent.Percent.ToString();
					rewardSlots[i].GetComponent<UISprite>().color = new UnityEngine.Color(1,0.8f,0.68f);
					rewardSlots[i].Find("Texture").GetComponent<UITexture>().mainTexture = ResourceHelper.GetItemIconTextureByName("BuffIcon_CrystalBuy_N");
					rewardSlots[i].Find("Label").GetComponent<UILabel>().text = string.Format("{0}%",percent.Percent);
					rewardSlots[i].Find("TopLabel").GetComponent<UILabel>().text = string.Empty;
					percent = null;
				}
				else{
					rewardSlots[i].gameObject.SetActive(false);
				}
			}

			rewardTable.Reposition();
		}
		else{
			rewardTable.gameObject.SetActive(false);
		}

	}

	public void ShowToolTip(UnityEngine.Transform obj) {
		HideToolTip();

		string desc = string.Empty;

		// obj.name must parse as an integer, otherwise int.Parse throws a FormatException.
		Ticket ticketData = BlueprintStorage.Instance.Tables.Ticket[int.Parse(obj.name)];

		if(ticketData == null) {
			desc = StringUtil.GetUIString("FameReward_Payment_Desc",obj.name);
		}
		else {
			desc = ticketData.L10N().Desc;
		}

		TooltipMessage msg = ManagerBase<WidgetManager>.Instance.ShowWidget("Tooltip Message") as TooltipMessage;
		
		msg.UpdateViewByText(desc, obj);
	}

	public void HideToolTip() {
		ManagerBase<WidgetManager>.Instance.HideWidget("Tooltip Message");
	}
}
