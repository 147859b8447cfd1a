/*
 * Renders one line of gacha history text. Tapping the user name opens that avatar's info, unless
 * the gacha widget is running.
 */
using UnityEngine;

public class GachaHistorySlot : MonoBehaviour
{
	private long avatarId;

	public void UpdateSlot(UIScrollView scroll, long avatarId, string userName, string itemName, short grade)
	{
		// Stored for OnClickUserName.
		this.avatarId = avatarId;

		var cachedTransform = transform.Find("Child/Text");
		// Linking the label to the scroll view lets a drag that starts on the text scroll the
		// list.
		cachedTransform.GetComponent<UIDragScrollView>().scrollView = scroll;

		string colorPrifix = string.Empty;

		// Grades 4 to 6 get a color prefix; any other grade leaves it empty, so the item name
		// keeps the label's default color.
		if (grade == 6)
		{
			colorPrifix = "[FF66FFFF]";
		}
		else if (grade == 5)
		{
			colorPrifix = "[33CCFFFF]";
		}
		else if (grade == 4)
		{
			colorPrifix = "[00f033FF]";
		}

		transform.Find("Child/Text").GetComponent<UILabel>().text = StringUtil.GetUIString(
			"Gacha_Result_Text", "[ffcc00]" + userName + "[-]", colorPrifix + itemName + "[-]");
	}

	public void OnClickUserName()
	{
		GachaWidget gachaWidget = ManagerBase<WidgetManager>.Instance.GetWidget<GachaWidget>("Gacha Widget");
		if (!gachaWidget.IsRunning())
			ManagerBase<UIManager>.Instance.ShowAvatarInfo(this.avatarId);
	}
}
