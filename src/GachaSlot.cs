/*
 * Fills one gacha box cell. It stores the item fields, shows the item through the TItemView on the
 * Back child, and then styles the box for its state. A NotClosed box shows its quantity and a
 * sprite numbered by grade. Any other state hides the quantity, uses a fixed sprite, greys the
 * icon and shows the mark. itemName is read back from the item view's label at the end.
 */
using UnityEngine;

public class GachaSlot : MonoBehaviour
{
	public int itemRef;
	public QuavaRix.Blueprint.GachaItemType itemType;
	public string itemName;
	public short displayGrade;
	public int itemCount;

	public void UpdateSlot(int boxNo, QuavaRix.GachaBoxState boxState, QuavaRix.Blueprint.GachaItemType itemType, int itemRef, int itemCount, short displayGrade)
	{
		this.itemRef = itemRef;
		this.itemType = itemType;
		this.displayGrade = displayGrade;
		this.itemCount = itemCount;

		// Each GachaItemType maps to the TItemType of the same name; an unlisted type leaves the
		// item view as it was.
		switch (itemType)
		{
			case QuavaRix.Blueprint.GachaItemType.Ticket:
				transform.Find("Back").GetComponent<TItemView>().SetItem(TItemType.Ticket, itemRef, itemCount);
			break;
			case QuavaRix.Blueprint.GachaItemType.Artifact:
				transform.Find("Back").GetComponent<TItemView>().SetItem(TItemType.Artifact, itemRef, itemCount);
			break;
			case QuavaRix.Blueprint.GachaItemType.Stuff:
				transform.Find("Back").GetComponent<TItemView>().SetItem(TItemType.Stuff, itemRef, itemCount);
			break;
			case QuavaRix.Blueprint.GachaItemType.Equipment:
				transform.Find("Back").GetComponent<TItemView>().SetItem(TItemType.Equipment, itemRef, itemCount);
			break;
			case QuavaRix.Blueprint.GachaItemType.Furniture:
				transform.Find("Back").GetComponent<TItemView>().SetItem(TItemType.Furniture, itemRef, itemCount);
			break;
			case QuavaRix.Blueprint.GachaItemType.Coin:
				transform.Find("Back").GetComponent<TItemView>().SetItem(TItemType.Coin, itemRef, itemCount);
			break;
			case QuavaRix.Blueprint.GachaItemType.Crystal:
				transform.Find("Back").GetComponent<TItemView>().SetItem(TItemType.Crystal, itemRef, itemCount);
			break;
			case QuavaRix.Blueprint.GachaItemType.Heart:
				transform.Find("Back").GetComponent<TItemView>().SetItem(TItemType.Heart, itemRef, itemCount);
			break;
		}

		var qty = transform.Find("Qty");
		Color iconColor = Color.white;
		if(boxState == QuavaRix.GachaBoxState.NotClosed)
		{
			qty.gameObject.SetActive(true);
			// "D2" pads the grade to two digits, so grade 3 gives "RandomBox03".
			transform.Find("Back").GetComponent<UISprite>().spriteName = "RandomBox" + displayGrade.ToString("D2");
			transform.Find("Mark").gameObject.SetActive(false);
		}
		else
		{
			qty.gameObject.SetActive(false);
			// Every state other than NotClosed gets this fixed sprite and a grey icon.
			transform.Find("Back").GetComponent<UISprite>().spriteName = "RandomBox07";
			iconColor = Color.gray;
			transform.Find("Mark").gameObject.SetActive(true);
		}

		transform.Find("Icon").GetComponent<UITexture>().color = iconColor;
		// The Light texture is made fully transparent on every update.
		transform.Find("Light").GetComponent<UITexture>().alpha = 0;
		// Read after SetItem, so the name matches the item just assigned; for an unlisted type the
		// label keeps its earlier text.
		itemName = transform.Find("Back").GetComponent<TItemView>().uiLabel.text;
	}
}
