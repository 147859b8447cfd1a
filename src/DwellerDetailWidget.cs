using UnityEngine;
using QuavaRix.Blueprint;

/// <summary>
/// One resident: face, name, grade and the tickets it takes. A resident not yet in the town
/// shows "Invite" (one ticket); an invited one shows "Upgrade" to the next grade of its group,
/// "Change" for the ticket exchange and its missions' icon. The view follows the town's residents
/// while open, so it switches from invite to upgrade when the invite arrives.
/// </summary>
public class DwellerDetailWidget : PopupBaseType1
{
	public DwellerData myDwellerData;
	public Dweller dwellerRef;

	protected override void Start()
	{
		base.Start();
		SetupViewTransform(transform.Find("Child"));
	}

	protected override void OnUpdateView()
	{
		Npc npc = BlueprintStorage.Instance.Tables.Npc[dwellerRef.ID];
		int ticketCount = ManagerBase<DataManager>.Instance.GetMyAvatar().Ticket.FindItemByRefID(dwellerRef.TicketID);
		Dweller nextGrade = FindNextGrade();

		viewTransform.Find("Face").GetComponent<UITexture>().mainTexture = ResourceHelper.GetNpcIconTexture(npc.Name + "_" + dwellerRef.Grade.ToString());
		viewTransform.Find("Name").GetComponent<UILabel>().text = npc.L10N().ExtName;
		viewTransform.Find("Grade").GetComponent<UILabel>().text = dwellerRef.Grade.ToString();
		viewTransform.Find("Ticket/Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetTicketIconTextureById(dwellerRef.TicketID);
		viewTransform.Find("Ticket/Count").GetComponent<UILabel>().text = ticketCount.ToNumberString();

		viewTransform.Find("Invite").gameObject.SetActive(myDwellerData == null);
		viewTransform.Find("Invite").GetComponent<TButtonEnabler>().enableButton = ticketCount > 0;
		viewTransform.Find("Upgrade").gameObject.SetActive(myDwellerData != null && nextGrade != null);
		viewTransform.Find("Change").gameObject.SetActive(myDwellerData != null);
		// An invited resident's missions: a touch opens them.
		viewTransform.Find("Mission").gameObject.SetActive(myDwellerData != null);
		if (myDwellerData != null)
		{
			viewTransform.Find("Mission").GetComponent<DwellerMissionIconSlot>().UpdateView(null, dwellerRef);
		}
	}

	protected override void OnUpdateState()
	{
		if (myDwellerData != null)
		{
			return;
		}
		myDwellerData = ManagerBase<DataManager>.Instance.GetMyTown().Dwellers.Find(a => a.GroupID == dwellerRef.GroupID);
		if (myDwellerData != null)
		{
			dwellerRef = myDwellerData.DwellerRef;
			OnUpdateView();
		}
	}

	/// <summary>
	/// The resident of the same group one grade up, or null at the top grade.
	/// </summary>
	private Dweller FindNextGrade()
	{
		Dweller next = null;
		foreach (Dweller record in BlueprintStorage.Instance.Tables.Dweller.Records.Values)
		{
			if (record.GroupID == dwellerRef.GroupID && record.Grade > dwellerRef.Grade && (next == null || record.Grade < next.Grade))
			{
				next = record;
			}
		}
		return next;
	}

	public void OnClickInvite()
	{
		if (!IsExpanded())
		{
			return;
		}
		NetworkHelper.SendDwellerAdd(dwellerRef.ID);
	}

	public void OnClickUpgrade()
	{
		Dweller next = FindNextGrade();
		if (!IsExpanded() || next == null)
		{
			return;
		}
		NetworkHelper.SendDwellerUpgrade(dwellerRef.GroupID, next.ID);
		Hide();
	}

	public void OnClickChange()
	{
		if (!IsExpanded())
		{
			return;
		}
		Hide();
		DwellerTicketChangeWidget widget = ManagerBase<WidgetManager>.Instance.GetWidget<DwellerTicketChangeWidget>("Dweller Ticket Change Widget");
		widget.myDwellerData = myDwellerData;
		widget.dwellerRef = dwellerRef;
		widget.Show();
	}

	public void OnClickClose()
	{
		if (!IsExpanded())
		{
			return;
		}
		Hide();
	}

	void OnNavigateBack()
	{
		OnClickClose();
	}
}
