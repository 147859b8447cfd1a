using UnityEngine;
using QuavaRix;

/// <summary>
/// A letter: written on the player's cell in a resident's town, or read. Writing takes a letter
/// paper; the papers refill over time (MyAvatarData.UpdateLetterPaper).
/// </summary>
public class LetterWidget : PopupBaseType1
{
	private bool writeMode;
	private int letterNo;
	private LetterDetail detail;

	protected override void Start()
	{
		base.Start();
		SetupViewTransform(transform.Find("Child"));
	}

	public void SetWriteMode()
	{
		writeMode = true;
		detail = null;
		SetDirtyView();
	}

	public void SetReadMode(int letterNo, LetterDetail detail)
	{
		writeMode = false;
		this.letterNo = letterNo;
		this.detail = detail;
		SetDirtyView();
	}

	protected override void OnUpdateView()
	{
		viewTransform.Find("Write").gameObject.SetActive(writeMode);
		viewTransform.Find("Read").gameObject.SetActive(!writeMode);
		if (writeMode)
		{
			viewTransform.Find("Write/Input").GetComponent<UIInput>().value = string.Empty;
			UpdateWriteButtonView();
		}
		else
		{
			viewTransform.Find("Read/Sender").GetComponent<UILabel>().text = detail.SenderNickname;
			viewTransform.Find("Read/Text").GetComponent<UILabel>().text = detail.Text;
		}
	}

	/// <summary>
	/// The paper count; writing needs a paper.
	/// </summary>
	public void UpdateWriteButtonView()
	{
		LetterPaperInfo paper = ManagerBase<DataManager>.Instance.GetMyAvatar().UpdateLetterPaper();
		viewTransform.Find("Write/Paper/Count").GetComponent<UILabel>().text = paper.LetterPaperCount.ToString();
		viewTransform.Find("Write/WriteButton").GetComponent<TButtonEnabler>().enableButton = paper.LetterPaperCount > 0;
	}

	/// <summary>
	/// Papers that refill while the letter is written enable the button.
	/// </summary>
	protected override void OnUpdateState()
	{
		if (writeMode)
		{
			UpdateWriteButtonView();
		}
	}

	public void OnClickWrite()
	{
		if (!IsExpanded())
		{
			return;
		}
		string text = viewTransform.Find("Write/Input").GetComponent<UIInput>().value.Trim();
		if (text.Length == 0)
		{
			ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Info, "Alert_EmptyLetter");
			return;
		}
		if (ManagerBase<DataManager>.Instance.GetMyAvatar().UpdateLetterPaper().LetterPaperCount <= 0)
		{
			return;
		}
		Grid grid = ManagerBase<AvatarManager>.Instance.GetPlayerCharacter().currentGrid;
		NetworkHelper.SendLetterAdd(text, new GrPos { X = (short)grid.GridX, Y = (short)grid.GridY });
		ManagerBase<UIManager>.Instance.ChangeToBasicState();
	}

	/// <summary>
	/// A read letter is thrown away.
	/// </summary>
	public void OnClickRemove()
	{
		if (!IsExpanded())
		{
			return;
		}
		NetworkHelper.SendLetterRemove(letterNo, () => ManagerBase<UIManager>.Instance.ChangeToBasicState());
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
