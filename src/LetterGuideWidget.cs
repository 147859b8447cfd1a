using UnityEngine;

/// <summary>
/// Explains where a letter, package or rose may be dropped: outdoors, on a free cell. SetMode
/// picks the view ("Letter", "Package", "Posy") and its title.
/// </summary>
public class LetterGuideWidget : PopupBaseType1
{
	private UILetterType mode = UILetterType.Letter;

	protected override void Start()
	{
		base.Start();
		SetupViewTransform(transform.Find("Child"));
	}

	public void SetMode(UILetterType mode)
	{
		this.mode = mode;
		SetDirtyView();
	}

	protected override void OnUpdateView()
	{
		viewTransform.Find("Letter").gameObject.SetActive(mode == UILetterType.Letter);
		viewTransform.Find("Package").gameObject.SetActive(mode == UILetterType.Package);
		viewTransform.Find("Posy").gameObject.SetActive(mode == UILetterType.Posy);
		viewTransform.Find("Title").GetComponent<UILabel>().text = StringUtil.GetUIString("Title_LetterGuide_" + mode);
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
