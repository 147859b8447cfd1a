/*
 * Lets the player edit a name plate's text in a tooltip popup, reading the plate's data through
 * ctrl. Each view update sets the title, length limit, counter and placeholder and disables OK.
 * Typing refreshes the counter and enables OK only for changed, non-empty text. OK runs the name
 * filter, turns newlines into spaces, sends the text and returns the UI to its basic state.
 */
using UnityEngine;
using QuavaRix.Blueprint;

public class NamePlateWidget : PopupBaseTooltip
{
	/// <summary>
	/// 이 위젯에 인풋메세지로 명찰의 텍스트를 수정가능하다.
	/// </summary>
	public UIInput		uiInput;


	/// <summary>
	/// 실제로 명찰 오브젝틀 컨트롤하는 ctrl
	/// </summary>
	public NamePlateController	ctrl;


	protected override void Start ()
	{
		base.Start();

		// 뷰
		SetupViewTransform( transform.Find("Child") );
	}

	protected override void OnUpdateView()
	{
		WidgetTitle title		= viewTransform.Find("Title/WidgetTitle").GetComponent<WidgetTitle>();
		title.SetString(ctrl.GetData().ArtifactRef.L10N().ExtName);

		// 인풋메세지
		uiInput.selectAllTextOnFocus = false;
		// The limit is set before the counter below so the counter shows the current maximum.
		uiInput.characterLimit	= BlueprintStorage.Instance.GetConstantInt(ConstantType.NamePlateTextLengthMax);
		uiInput.transform.Find("Count").GetComponent<UILabel>().text = uiInput.value.Length.ToString() + "/" + uiInput.characterLimit.ToString();

		// OK stays disabled until OnInputChange sees a usable edit.
		viewTransform.Find("OK").GetComponent<TButtonEnabler>().enableButton = false;

		// A null or empty stored description falls back to a UI string as the placeholder.
		if (string.IsNullOrEmpty(ctrl.GetData().NamePlateDesc))
		{
			uiInput.defaultText = StringUtil.GetUIString("Tutorial_Chat");
		}
		else
		{
			uiInput.defaultText = ctrl.GetData().NamePlateDesc;
		}
	}

	public void OnInputChange()
	{
		if (!IsExpanded())
		{
			return;
		}

		uiInput.transform.Find("Count").GetComponent<UILabel>().text = uiInput.value.Length.ToString() + "/" + uiInput.characterLimit.ToString();
		// For example, typing text equal to the stored description leaves OK disabled.
		viewTransform.Find("OK").GetComponent<TButtonEnabler>().enableButton = uiInput.value.Length != 0 && uiInput.value != ctrl.GetData().NamePlateDesc;
	}

	public void OnClickOK()
	{
		if (!IsExpanded())
		{
			return;
		}

		if (uiInput.value.Length == 0)
		{
			return;
		}

		var regex = DataHelper.LoadNameFilter();
		bool canUse = DataHelper.CanUseName(uiInput.value, regex);

		if (!canUse)
		{
			ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Prohibition, "Alert_Filter_Words");
			return;
		}

		// 인풋메세지에 엔터키 입력시 한줄 공백으로 처리
		string inputString = uiInput.value.Replace("\n", " ");

		NetworkHelper.SendNamePlateTextChange((int)ctrl.GetData().ArtifactID, inputString );

		ManagerBase<UIManager>.Instance.ChangeToBasicState();
	}

	public void OnClickClose()
	{
		// 확대상태가 아니면 버튼 클릭에 대한 반응을 하지 않음
		if (!IsExpanded())
		{
			return;
		}

		ManagerBase<UIManager>.Instance.ChangeToBasicState();
	}

	

	private void OnNavigateBack()
	{
		OnClickClose();
	}
}
