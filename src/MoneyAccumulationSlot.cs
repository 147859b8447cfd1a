using UnityEngine;
using QuavaRix;

/// <summary>
/// One step of a goal event (money spent, goods bought or goals reached): the goal, the player's
/// progress toward it, and whether its reward was taken or can be taken now; the reward button
/// runs onReward.
/// </summary>
public class MoneyAccumulationSlot : MonoBehaviour
{
	private Core.Action onReward;
	private bool canReward;

	public void UpdateSlot(MoneyAchieveEvent achieveEvent, MoneyAchieveEventStep step, UIScrollView scrollView, Core.Action onReward, int actionValue, bool rewarded, bool canReward)
	{
		SetStep(step.Step, step.GoalValue, scrollView, onReward, actionValue, rewarded, canReward);
	}

	public void UpdateSlot(GoalItemEvent goalEvent, GoalItemEventStep step, UIScrollView scrollView, Core.Action onReward, int actionValue, bool rewarded, bool canReward)
	{
		SetStep(step.Step, step.GoalValue, scrollView, onReward, actionValue, rewarded, canReward);
	}

	public void UpdateSlot(GoalAchieveEvent goalEvent, GoalAchieveEventStep step, UIScrollView scrollView, Core.Action onReward, int actionValue, bool rewarded, bool canReward)
	{
		SetStep(step.Step, step.GoalValue, scrollView, onReward, actionValue, rewarded, canReward);
	}

	private void SetStep(short stepNo, int goalValue, UIScrollView scrollView, Core.Action onReward, int actionValue, bool rewarded, bool canReward)
	{
		this.onReward = onReward;
		// The step after the last rewarded one can be taken only once its goal is reached.
		this.canReward = canReward && actionValue >= goalValue;

		transform.Find("Step").GetComponent<UILabel>().text = stepNo.ToString();
		transform.Find("Goal").GetComponent<UILabel>().text = Mathf.Min(actionValue, goalValue).ToNumberString() + "/" + goalValue.ToNumberString();
		transform.Find("Gauge").GetComponent<UISlider>().value = goalValue > 0 ? Mathf.Clamp01((float)actionValue / goalValue) : 1f;
		transform.Find("Rewarded").gameObject.SetActive(rewarded);
		transform.Find("RewardButton").gameObject.SetActive(!rewarded);
		transform.Find("RewardButton").GetComponent<TButtonEnabler>().enableButton = this.canReward;

		foreach (BoxCollider2D box in GetComponentsInChildren<BoxCollider2D>(true))
		{
			GOHelper.GetComponent<UIDragScrollView>(box.gameObject).scrollView = scrollView;
		}
	}

	public void OnClickReward()
	{
		if (canReward && onReward != null)
		{
			onReward();
		}
	}
}
