using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The house's furniture list: one slot per piece in the furniture storage, named by its ref, with
/// how many are kept. A touched slot goes on to placing that piece in the house.
/// </summary>
public class PlaceIndoorWidget : PopupBaseSlideV
{
	public GameObject slotPrefab;
	public UIGrid slotGrid;

	protected override void Start()
	{
		base.Start();
		SetupViewTransform(transform.Find("Child"));
	}

	protected override void OnUpdateView()
	{
		ApplyFurnitureChanged();
	}

	/// <summary>
	/// Redraws the list from the furniture storage.
	/// </summary>
	public void ApplyFurnitureChanged()
	{
		List<StorageFurnitureItemData> items = new List<StorageFurnitureItemData>(ManagerBase<DataManager>.Instance.GetMyAvatar().FurnitureStorage.Items.Values);
		items.RemoveAll(a => a.ItemCount <= 0);
		items.Sort((a, b) => a.RefID.CompareTo(b.RefID));

		HashSet<string> shown = new HashSet<string>();
		foreach (StorageFurnitureItemData item in items)
		{
			string name = item.RefID.ToString();
			shown.Add(name);
			Transform slot = slotGrid.transform.Find(name);
			if (slot == null)
			{
				slot = NGUITools.AddChild(slotGrid.gameObject, slotPrefab).transform;
				slot.name = name;
				slot.Find("Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetFurnitureIconTextureById(item.RefID);
				GameObject slotObject = slot.gameObject;
				EventDelegate.Add(slot.GetComponent<UIButton>().onClick, () => OnClickSlot(slotObject));
			}
			slot.Find("Count").GetComponent<UILabel>().text = item.ItemCount.ToNumberString();
		}
		foreach (Transform slot in slotGrid.transform)
		{
			slot.gameObject.SetActive(shown.Contains(slot.name));
		}
		slotGrid.Reposition();
		viewTransform.Find("Empty").gameObject.SetActive(items.Count == 0);
	}

	/// <summary>
	/// The slot of the piece, or null while the storage holds none.
	/// </summary>
	public GameObject FindSlot(int refID)
	{
		Transform slot = slotGrid.transform.Find(refID.ToString());
		return slot != null && slot.gameObject.activeSelf ? slot.gameObject : null;
	}

	public void OnClickSlot(GameObject slot)
	{
		if (!IsExpanded())
		{
			return;
		}
		Vector3 screenPos = ManagerBase<WidgetManager>.Instance.GetCamera().WorldToScreenPoint(slot.transform.position);
		ManagerBase<UIManager>.Instance.ChangeState(new UIStatePlaceIndoor(IdentifierType.Furniture, int.Parse(slot.name), screenPos));
	}

	public void OnClickClose()
	{
		if (IsExpanded())
		{
			ManagerBase<UIManager>.Instance.ChangeToBasicState();
		}
	}

	void OnNavigateBack()
	{
		OnClickClose();
	}
}
