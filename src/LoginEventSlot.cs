using UnityEngine;
using QuavaRix;

/// <summary>
/// One day of an attendance calendar and its reward ("Item", a TItemView). Days up to the last
/// attended one are checked; the day that can be attended now is rewardable and lit. Day -1 is
/// the completion reward of an event: lastAttendDayNo then carries its state (0 rewarded, -2 all
/// days attended, -3 not yet).
/// </summary>
public class LoginEventSlot : MonoBehaviour
{
	public short dayNo;
	public bool rewardable;

	public void UpdateSlot(int dayNo, int coin, int crystal, int heart, RewardItem equipment, RewardItem stuff, RewardItem furniture, RewardItem artifact, RewardItem ticket,
		UIScrollView scrollView, EventDelegate onClick, int lastAttendDayNo, bool canAttend, int dayCount = 0, bool isEvent = false)
	{
		this.dayNo = (short)dayNo;
		bool complete = dayNo == -1;
		bool attended;
		if (complete)
		{
			attended = lastAttendDayNo == 0;
			rewardable = canAttend;
		}
		else
		{
			attended = dayNo <= lastAttendDayNo;
			// An event names the day itself; the basic calendar tells only that today is open.
			rewardable = isEvent ? canAttend : canAttend && dayNo == lastAttendDayNo + 1;
		}

		transform.Find("Day").GetComponent<UILabel>().text = complete ? StringUtil.GetUIString("LoginEvent_Complete", dayCount) : StringUtil.GetUIString("LoginEvent_Day", dayNo);
		transform.Find("Item").GetComponent<TItemView>().SetItem(coin, crystal, heart, stuff, equipment, furniture, artifact, ticket);
		transform.Find("Check").gameObject.SetActive(attended);
		transform.Find("Today").gameObject.SetActive(rewardable);

		if (scrollView != null)
		{
			foreach (BoxCollider2D box in GetComponentsInChildren<BoxCollider2D>(true))
			{
				GOHelper.GetComponent<UIDragScrollView>(box.gameObject).scrollView = scrollView;
			}
		}
		onClick.parameters[0] = new EventDelegate.Parameter { obj = this, field = "gameObject" };
		EventDelegate.Set(GOHelper.GetComponent<UIEventTrigger>(gameObject).onClick, onClick);
	}
}
