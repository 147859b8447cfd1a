/*
 * A popup for a letter advert that shows the crystal reward. Playing removes the letter object,
 * returns the UI to its basic state, then runs a pushed job that plays the ad if one is ready, or
 * else alerts and reports a failed reward collect. Removing also sends an abandon request. Close
 * and back only return to the basic state. Each click is ignored unless the popup is expanded.
 */
using Core;

public class LetterAdvertWidget : PopupBaseType1
{
	protected override void Start()
	{
		SetupViewTransform(transform.Find("Child"));
	}

	protected override void OnUpdateView()
	{
		viewTransform.Find("Reward/Crystal/Value").GetComponent<UILabel>().text = GameManager.Tools.ads.letterAdvertRef.Crystal.ToNumberString();
	}

	void RemoveLetter()
	{
		// Finds the advert controller by a fixed LetterAdvert instance ID and tells its object to
		// disappear and destroy itself.
		LetterAdvertController advertController = ManagerBase<LetterManager>.Instance.FindAdvertController(new InstanceID(IdentifierType.LetterAdvert, 77778));
		advertController.GetGameObject().GetComponent<LetterAdvertObject>().DisappearAndDestroy();
	}

	public void OnClickPlayAd()
	{
		if (!IsExpanded())
		{
			return;
		}

		RemoveLetter();
		ManagerBase<UIManager>.Instance.ChangeToBasicState();
		// The ad check runs as a pushed job, after the letter is removed and the UI has returned
		// to its basic state.
		JobHelper.Push(() =>
		{
			if (GameManager.Tools.ads.IsReadyLetterAd())
			{
				GameManager.Tools.ads.PlayLetterAd();
			}
			else
			{
				ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Info, "Alert_OutOfAdvert");
				NetworkHelper.SendAvdvertFailRewardCollect(GameManager.Tools.ads.letterAdvertRef.ID);
			}
		});
	}

	public void OnClickRemove()
	{
		if (!IsExpanded())
		{
			return;
		}
		RemoveLetter();
		NetworkHelper.SendAdvertAbandon(GameManager.Tools.ads.letterAdvertRef.ID);
		ManagerBase<UIManager>.Instance.ChangeToBasicState();
	}

	public void OnClickClose()
	{
		if (!IsExpanded())
		{
			return;
		}
		ManagerBase<UIManager>.Instance.ChangeToBasicState();
	}

	void OnNavigateBack()
	{
		OnClickClose();
	}
}
