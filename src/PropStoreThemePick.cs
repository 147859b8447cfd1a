using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using QuavaRix.Blueprint;

/// <summary>
/// The effect scene of a theme shop draw: for each reward in turn it plays the steps of the pick
/// animation of the draw's grade (clips "Pick{grade}_{step}" of its Animation, StepSeconds each when
/// it has none) and lets the "Prop Theme Pick Widget" show the reward along (steps 1 to 4), then
/// the widget shows all the rewards together. A skip goes straight to that last view.
/// </summary>
public class PropStoreThemePick : MonoBehaviour
{
	public const string WidgetID = "Prop Theme Pick Widget";

	private const int FirstStep = 1;
	private const int LastStep = 4;
	private const float StepSeconds = 0.6f;

	private Dictionary<ThemeShopPickSet, int> rewardList;
	private int grade;
	private bool skip;

	public void SetRewardItemList(int grade, Dictionary<ThemeShopPickSet, int> rewardList)
	{
		this.grade = grade;
		this.rewardList = rewardList;
		this.skip = false;
		this.StopAllCoroutines();
		this.StartCoroutine(this.Play());
	}

	public void SetSkip()
	{
		this.skip = true;
	}

	private IEnumerator Play()
	{
		// The widget is shown right after the list is set.
		yield return null;
		PropThemePickWidget widget = ManagerBase<WidgetManager>.Instance.GetWidget<PropThemePickWidget>(WidgetID);
		Animation animation = this.GetComponentInChildren<Animation>();
		foreach (KeyValuePair<ThemeShopPickSet, int> pair in this.rewardList)
		{
			if (this.skip)
			{
				break;
			}
			widget.SetNextItem(pair.Key, pair.Value);
			for (int step = FirstStep; step <= LastStep && !this.skip; step++)
			{
				float seconds = StepSeconds;
				string clip = "Pick" + this.grade + "_" + step;
				if (animation != null && animation[clip] != null)
				{
					animation.Play(clip);
					seconds = animation[clip].length;
				}
				widget.EffectStep(step, seconds);
				yield return new WaitForSeconds(seconds);
			}
			widget.SetFinishCurrentItem();
			yield return null;
		}
		widget.ShowAllRewards(this.rewardList);
	}
}
