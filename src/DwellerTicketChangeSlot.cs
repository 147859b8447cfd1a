using UnityEngine;
using QuavaRix.Blueprint;

/// <summary>
/// A resident in the ticket exchange's list (DwellerTicketChangeCellData): its face, name and
/// tickets held; "Base" marks the resident whose tickets are spent, "Selected" the target. A touch
/// on another resident makes it the target.
/// </summary>
public class DwellerTicketChangeSlot : UIReuseScrollViewCell
{
	private DwellerTicketChangeCellData data;

	public override void UpdateData(IReuseCellData cellData)
	{
		data = cellData as DwellerTicketChangeCellData;
		Npc npc = BlueprintStorage.Instance.Tables.Npc[data.DwellerRef.ID];
		gameObject.name = data.DwellerRef.ID.ToString();
		transform.Find("Face").GetComponent<UITexture>().mainTexture = ResourceHelper.GetNpcIconTexture(npc.Name + "_" + data.DwellerRef.Grade.ToString());
		transform.Find("Name").GetComponent<UILabel>().text = npc.L10N().ExtName;
		transform.Find("Count").GetComponent<UILabel>().text = ManagerBase<DataManager>.Instance.GetMyAvatar().Ticket.FindItemByRefID(data.DwellerRef.TicketID).ToNumberString();
		transform.Find("Base").gameObject.SetActive(data.IsBaseTicket);
		transform.Find("Selected").gameObject.SetActive(data.IsSelected && !data.IsBaseTicket);
	}

	public void OnClickSlot()
	{
		if (data.IsBaseTicket)
		{
			return;
		}
		ManagerBase<WidgetManager>.Instance.GetWidget<DwellerTicketChangeWidget>("Dweller Ticket Change Widget").ChangeTargetDweller(data.DwellerRef);
	}
}
