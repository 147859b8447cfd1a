/*
 * Lists the player's achievements as slots in a grid, shows a step total, and scrolls to the first
 * slot whose reward is waiting. UpdateSlots creates or refreshes one AchieveSlot per achievement
 * group, naming each slot by its group number. It also remembers the first slot in the Closed
 * state. ScrollToRewardable then waits for the widget to be fully expanded and tweens the scroll
 * view to that slot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Core;
using QuavaRix;
using QuavaRix.Blueprint;
using UnityEngine;

internal class AchieveData
{
    QuavaRix.Blueprint.Achievement achievementRef;
    AchievementState state;
}

public class AchieveWidget : PopupBaseType1
{
	public GameObject slotPrefab;
	public UIGrid slotGrid;

    /// <summary>
    /// First slot found in Closed state during the last UpdateSlots, or null if there is none.
    /// </summary>
    private Transform canRewardSlot;

	#region Widget

    protected override void Start()
	{
        base.Start();
        SetupViewTransform(transform.Find("Child"));
	}

    protected override void OnUpdateView()
	{
        UpdateSlots();
        StartCoroutine(ScrollToRewardable());
	}

    private System.Collections.IEnumerator ScrollToRewardable()
    {
        // Polls once per frame until currentState is Expanded.
        while(this.currentState != WidgetState.Expanded)
        {
            yield return null;
         }

        if (canRewardSlot != null)
        {
            var target = this.slotGrid.transform.parent.GetComponent<UIScrollView>();

            var orgPosY = target.transform.localPosition.y;
            // The target is clamped to at most 0. The view moves to -moveY while the clip offset
            // tweens from -orgPosY to moveY, both over 0.4 seconds; e.g. a slot at y -300 moves
            // the view to 300 and the clip offset to -300.
            var moveY = Mathf.Min(this.canRewardSlot.localPosition.y, 0);

            var panel = target.GetComponent<UIPanel>();

            LeanTween.moveLocalY(target.gameObject, -moveY, 0.4f).setEase(LeanTweenType.easeInCubic);
            LeanTween.value(panel.gameObject, (float v)=> {
                panel.clipOffset = new Vector2(0, v);
            }, -orgPosY, moveY, 0.4f).setEase(LeanTweenType.easeInCubic);
        }
    }


    protected override void OnBeginShrink()
	{
        MainHUDWidget.SetDirtyNewIcon();
	}

	#endregion

    public void SetupView(QuavaRix.Achievement achievement)
	{
        UpdateSlots(achievement);
        StartCoroutine(ScrollToRewardable());
	}

	/// <summary>
	/// When changedAchievement is given, only its slot is refreshed, but every achievement still
	/// counts toward the total and the reward search.
	/// </summary>
	private void UpdateSlots(QuavaRix.Achievement changedAchievement = null)
	{
        var achievements = ManagerBase<DataManager>.Instance.GetMyAvatar().Achievements;

        if (achievements == null || achievements.Count == 0)
            return;

        var scrollView = slotGrid.transform.parent.GetComponent<UIScrollView>();
        var maxStep = BlueprintStorage.Instance.Tables.Achievement.Records.Count;
        var currStep = 0;
        canRewardSlot = null;

        foreach (var achievement in achievements)
        {
            // Slots are named by GroupRef padded to three digits, e.g. 7 becomes "007", and found
            // again by that name.
            var slot = slotGrid.transform.Find(achievement.GroupRef.ToString("D3"));
            if (changedAchievement == null || achievement.AchivementRef == changedAchievement.AchivementRef) {
                if(slot == null)
                {
                    slot = NGUITools.AddChild(slotGrid.gameObject, slotPrefab).transform;
                    slot.gameObject.name = achievement.GroupRef.ToString("D3");
                }
                slot.GetComponent<AchieveSlot>().UpdateSlot(achievement, scrollView);
            }

            // Each achievement adds Step - 1, plus one if complete; e.g. Step 3 adds 2, or 3 when
            // complete. The total is shown against the number of table records.
            currStep += (BlueprintStorage.Instance.Tables.Achievement[achievement.AchivementRef].Step - 1);
            if (achievement.State == AchievementState.Complete)
                currStep++;

            if (canRewardSlot == null && achievement.State == AchievementState.Closed) {
                canRewardSlot = slot;
            }
        }
            
        slotGrid.Reposition();

        transform.Find("Child/Result/Text").GetComponent<UILabel>().text = String.Format("{0} / {1}", currStep, maxStep);
    }

	public void OnClickClose()
	{
        // Clicks are ignored until the widget is fully expanded.
        if (!IsExpanded())
            return;

        ManagerBase<UIManager>.Instance.ChangeToBasicState();

	}

    private void OnNavigateBack()
    {
        OnClickClose();
    }
}
