/*
 * A popup for entering a coupon code. The OK button is enabled only while the input has text.
 * Submitting sends the code to the server and hides the popup when the response arrives. A
 * backscreen is shown as the popup expands and removed as it shrinks.
 */
using UnityEngine;
using Core;
using QuavaRix.Blueprint;
using QuavaRix;

public class CouponWidget : PopupBaseType1
{
	public UIInput uiInput;

	protected override void Start()
	{
		base.Start();

		SetupViewTransform(transform.Find("Child"));
	}

	protected override void OnBeginExpand()
	{
		ManagerBase<WidgetManager>.Instance.ShowBackscreen(GetComponent<UIPanel>(), null, true, false);
	}

	protected override void OnBeginShrink()
	{
		ManagerBase<WidgetManager>.Instance.HideBackscreen();
	}

	protected override void OnEndExpand()
	{
		// The placeholder text is assigned only once expansion has ended.
		uiInput.defaultText = StringUtil.GetUIString("Coupon_Input_Default");
	}

	protected override void OnUpdateView()
	{
		// The same enable rule runs again on every input change in OnChangeInput.
		viewTransform.Find("BtnOK").GetComponent<TButtonEnabler>().enableButton = !string.IsNullOrEmpty(uiInput.value);
	}
	
	public void OnChangeInput()
	{
		viewTransform.Find("BtnOK").GetComponent<TButtonEnabler>().enableButton = !string.IsNullOrEmpty(uiInput.value);
	}

	public void OnClickSubmit()
	{
		// Guards against submitting empty text even if the button state is stale.
		if (string.IsNullOrEmpty(uiInput.value))
		{
			return;
		}

		NetworkHelper.SendCouponRewardCollect(uiInput.value, GOAction.New(gameObject).OnLive(() =>
		{
			Hide();
		}));
	}

	public void OnClickClose()
	{
		Hide();
	}

	private void OnNavigateBack()
	{
		OnClickClose();
	}
}
