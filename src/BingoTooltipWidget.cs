/*
 * Tooltip for the selected BingoSlot. On each view update it moves to the slot, copies its icon
 * and gift box state, shows the description with Value / GoalValue progress, and shows either the
 * Collect or the Reward group with coin and exp amounts depending on whether the box is Closed.
 * The shortcut button finds the box's mission record, tries its three shortcuts in order and
 * alerts if none succeeds.
 */
using UnityEngine;

public class BingoTooltipWidget : PopupBaseTooltip
{
    Transform	childView;
	/// <summary>
	/// Set by the caller before showing; Hide clears it, and ResetLayout dereferences it, so it
	/// must be non-null whenever the view updates.
	/// </summary>
	public BingoSlot selectBox;

	
	protected override void Start()
	{
		base.Start();

		childView = transform.Find("Child");
		SetupViewTransform(childView);
	}

	protected override void OnUpdateView ()
	{
		ResetLayout();
	}

    public override void Show ()
    {
        base.Show();
    }

    public override void Hide ()
    {
		selectBox = null;
        base.Hide();
    }

    void OnNavigateBack()
    {
        Hide();
    }

	void ResetLayout()
	{
		childView.position = selectBox.transform.position;

		var icon = childView.Find("Select/Opened/Icon").GetComponent<UITexture>();
		var onOff = "_On";
		icon.mainTexture = ResourceHelper.GetBingoIconTexture(selectBox.bingoBox.Action.ToString() + onOff);
		childView.Find("Select/Opened/GiftBox").gameObject.SetActive(selectBox.bingoBox.BoxState == QuavaRix.BingoBoxState.Closed);

		// For example, description "Win games" with Value 3 and GoalValue 10 renders as "Win
		// games", a line break, then "3 / 10".
		childView.Find("Label").GetComponent<UILabel>().text = selectBox.actionDesc + "\n" + selectBox.bingoBox.Value.ToString() + " / " + selectBox.bingoBox.GoalValue.ToString();

		// Exactly one of Collect and Reward is active; Closed selects Collect.
		childView.Find("Collect").gameObject.SetActive(selectBox.bingoBox.BoxState == QuavaRix.BingoBoxState.Closed);
		childView.Find("Reward").gameObject.SetActive(!(selectBox.bingoBox.BoxState == QuavaRix.BingoBoxState.Closed));

        if(selectBox.bingoBox.BoxState == QuavaRix.BingoBoxState.Closed)
        {
   			childView.Find("Collect/Coin/Label").GetComponent<UILabel>().text = selectBox.bingoBox.RewardCoin.ToNumberString();
            childView.Find("Collect/Exp/Label").GetComponent<UILabel>().text = selectBox.bingoBox.RewardExp.ToNumberString();
        }
        else
        {
            childView.Find("Reward/Coin/Label").GetComponent<UILabel>().text = selectBox.bingoBox.RewardCoin.ToNumberString();
            childView.Find("Reward/Exp/Label").GetComponent<UILabel>().text = selectBox.bingoBox.RewardExp.ToNumberString();
        }
	}

	public void OnClickShortCut()
	{
        QuavaRix.Blueprint.BingoMission findData = null;
        // Compares the enum directly with no break, so the last matching record wins.
        foreach(var item in BlueprintStorage.Instance.Tables.BingoMissionReward.Records)
        {
            if(item.Value.Action == selectBox.bingoBox.Action)
            {
                findData = item.Value;
            }
        }

        if(findData == null) { return; }

		// The UI returns to its basic state before any shortcut runs.
		ManagerBase<UIManager>.Instance.ChangeToBasicState();

        // Short-circuits at the first shortcut returning true; the alert shows only when all three
        // return false and an alert message is set.
        if(ShortCutHelper.DoShortCut(findData.ShortCut1, 0) == false &&
			ShortCutHelper.DoShortCut(findData.ShortCut2, 0) == false &&
			ShortCutHelper.DoShortCut(findData.ShortCut3, 0) == false &&
			(string.IsNullOrEmpty(findData.AlertMessage) == false))
        {
			ManagerBase<WidgetManager>.Instance.Alert(GUIUtil.UIWorldToUIScreenPoint(this.transform.position), AlertMessageType.Info, findData.AlertMessage);	
        }
	}
}
