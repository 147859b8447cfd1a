using UnityEngine;

/// <summary>
/// A resident waiting for an action in the dweller widget; dragging it up onto a free action slot
/// runs the action. The dragged clone shows only the face; the source hides its face meanwhile.
/// </summary>
public class DwellerActionWaitSlot : MonoBehaviour
{
	public DwellerData dweller;

	public void SetData(DwellerData dweller)
	{
		this.dweller = dweller;
		transform.Find("Face").GetComponent<UITexture>().mainTexture = ResourceHelper.GetDwellerIconTexture(dweller.NpcRef.Name);
		transform.Find("Name").GetComponent<UILabel>().text = dweller.NpcRef.L10N().ExtName;
		SwitchToDragHideFace(false);
	}

	public void SwitchToDragHideFace(bool hide)
	{
		transform.Find("Face").gameObject.SetActive(!hide);
	}

	public void SwitchToDragView()
	{
		transform.Find("Face").gameObject.SetActive(true);
		transform.Find("Name").gameObject.SetActive(false);
		transform.Find("BG").gameObject.SetActive(false);
	}
}
