/*
 * Popup shown while the raft is still closed: it lists the coming columns, counts down to the
 * raft's WillOpenAt, and offers a crystal skip. UpdateTime starts on expand and ticks once per
 * real-time second. When time runs out it returns to the basic UI and, 1.5 s later, opens the raft
 * widget. OnClickSkip sends an open-now request and moves to the raft widget on success or the
 * diamond shop on failure.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using QuavaRix;
using UnityEngine;

public class RaftWaitWidget : PopupBaseType1
{
	Transform btnStart;

	protected override void Start()
	{
		base.Start();
		SetupViewTransform(base.transform.Find("Child"));
		btnStart = viewTransform.Find("Button");
	}

	protected override void OnBeginExpand()
	{
		this.StartCoroutine(this.UpdateTime());
	}

	protected override void OnUpdateView()
	{
		RaftData raft = ManagerBase<DataManager>.Instance.GetRaft();
		// Sorted by ColumnNo so child "0" shows the lowest-numbered column.
		raft.Columns.Sort((RaftColumn obj1, RaftColumn obj2) =>
		{
			return obj1.ColumnNo - obj2.ColumnNo;
		});

		Transform container = viewTransform.Find("Container");

		// Exactly three slot children "0" to "2" are expected; any beyond the column count are
		// hidden.
		for(int i = 0; i< 3; i++)
		{
			Transform child = container.Find(i.ToString());
			if (i >= raft.Columns.Count)
			{
				child.gameObject.SetActive(false);
				continue;
			}

			RaftWaitBoxSlot slot = container.Find(i.ToString()).GetComponent<RaftWaitBoxSlot>();
			slot.UpdateSlot(raft.Columns[i]);
			child.Find("Slot/Inactive").gameObject.SetActive(false);
			child.Find("Slot/Open").gameObject.SetActive(true);
			child.Find("Slot/Open/Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetStuffIconTextureById(raft.Columns[i].ItemRef);
			child.Find("Slot/FrameOn0").gameObject.SetActive(true);
			child.Find("Slot/FrameOff0").gameObject.SetActive(false);
		}
		container.GetComponent<UIGrid>().repositionNow = true;
		GOHelper.GetComponent<TDoubleClickButton>(btnStart.gameObject);
	}

	IEnumerator UpdateTime()
	{
		UILabel crystalCount = viewTransform.Find("Button/Value").GetComponent<UILabel>();
		RaftData raftData = ManagerBase<DataManager>.Instance.GetRaft();


		while (true)
		{
			TimeSpan spanTime = raftData.WillOpenAt - ManagerBase<NetworkManager>.Instance.Now;
			// Truncated to whole seconds, so 0.6 s left already counts as open.
			if ((int)spanTime.TotalSeconds > 0)
			{
				viewTransform.Find("Time/Frame/Value").GetComponent<UILabel>().text = StringUtil.GetFullTimeSpanString(spanTime);
				int crystal = DataHelper.CalcCrystalOnSkipProductionTime(raftData.WillOpenAt);
				crystalCount.text = NumberExternsions.ToNumberString(crystal);
			}
			else
			{
				// The switch to the raft widget is delayed by 1.5 s while the basic state is
				// entered right away.
				ManagerBase<TimerManager>.Instance.RunAfter(1.5f, (ITimer _) => {
					ManagerBase<UIManager>.Instance.ChangeState(new UIStateGUIView("Raft Widget"));
				});
				ManagerBase<UIManager>.Instance.ChangeToBasicState();
				break;
			}

			// Real-time wait, so the countdown keeps ticking even if Time.timeScale changes.
			yield return new WaitForSecondsRealtime(1f);
		}

		yield break;
	}

	public void OnClickClose()
	{
		if (IsExpanded() == false)
			return;

		ManagerBase<UIManager>.Instance.ChangeToBasicState();
	}
	void OnNavigateBack()
	{
		OnClickClose();
	}

    public void OnClickSkip()
	{
		if (IsExpanded() == false)
			return;

		RaftData raft = ManagerBase<DataManager>.Instance.GetRaft();

		// A skip is only sent while the opening time is still in the future; the crystal cost is
		// based on the time remaining now.
		if (raft.WillOpenAt > ManagerBase<NetworkManager>.Instance.Now)
		{
			int crystal = DataHelper.CalcCrystalOnSkipProductionTime(raft.WillOpenAt);
			NetworkHelper.SendRaftOpenNow(crystal, () => {
				
				ManagerBase<TimerManager>.Instance.RunAfter(1f, (ITimer _) => {
					// On success, the raft widget is opened after 1 s unless it is already
					// showing.
					if (ManagerBase<WidgetManager>.Instance.IsWidgetActive("Raft Widget"))
						return;
					
					ManagerBase<UIManager>.Instance.ChangeState(new UIStateGUIView("Raft Widget"));
				});
			}
			, ()=> {
				ManagerBase<UIManager>.Instance.ShowDiamondShopWidget();
			});

			// Runs immediately, without waiting for the server reply.
			ManagerBase<UIManager>.Instance.ChangeToBasicState();
		}
	}
}
