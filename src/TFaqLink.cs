using UnityEngine;

/// <summary>
/// A help button that opens the FAQ at the group of questions it names.
/// </summary>
public class TFaqLink : MonoBehaviour
{
	public int faqGroupID;

	private void OnClick()
	{
		FAQWidget widget = ManagerBase<WidgetManager>.Instance.GetWidget<FAQWidget>("FAQ Widget");
		if (widget == null)
		{
			return;
		}
		widget.faqGroupID = this.faqGroupID;
		widget.SetDirtyView();
		widget.Show();
	}
}
