/*
 * Shows a popup that offers a survey and a feedback option, each visible only when the avatar's
 * survey list has an entry of that type that is open now. Start checks the list once against the
 * network clock and keeps the URL of the last open entry of each type. OnUpdateView toggles the
 * Join and OK buttons from those URLs, and the actions return the UI to its basic state.
 */
using System;
using UnityEngine;
using QuavaRix;
using QuavaRix.Blueprint;
using System.Collections.Generic;

public class SurveyWidget : PopupBaseType1
{
	private Transform childView;
	private string surveyURL;
	private string feedbackURL;

	protected override void Start()
	{
		base.Start();

		childView = transform.Find("Child");

		List<QuavaRix.Survey> surveyList = ManagerBase<DataManager>.Instance.GetMyAvatar().SurveyList;

		if (surveyList != null && surveyList.Count > 0)
		{
			foreach(QuavaRix.Survey item in surveyList)
			{
                if (item.Type == SurveyType.Feedback)
				{
					TimeSpan elapsedTime = ManagerBase<NetworkManager>.Instance.Now - item.StartAt;
					TimeSpan remainTime = item.EndAt - ManagerBase<NetworkManager>.Instance.Now;

					// An entry counts as open only when at least one whole second has passed since
					// StartAt and one remains before EndAt, because the casts truncate fractions:
					// 0.5 s elapsed gives 0.
					if ((int)elapsedTime.TotalSeconds > 0 && (int)remainTime.TotalSeconds > 0)
					{
						feedbackURL = item.LinkUrl;
					}
				}
                else if (item.Type == SurveyType.Survey)
				{
					TimeSpan elapsedTime = ManagerBase<NetworkManager>.Instance.Now - item.StartAt;
					TimeSpan remainTime = item.EndAt - ManagerBase<NetworkManager>.Instance.Now;

					if ((int)elapsedTime.TotalSeconds > 0 && (int)remainTime.TotalSeconds > 0)
					{
						surveyURL = item.LinkUrl;
					}
				}
			}
		}
		
	
		SetupViewTransform(childView);
		
	}

	protected override void OnUpdateView()
	{
		childView.Find("Join").gameObject.SetActive(!string.IsNullOrEmpty(surveyURL));
		childView.Find("OK").gameObject.SetActive(!string.IsNullOrEmpty(feedbackURL));
	}

	public void OnClickSurvey()
	{
		Application.OpenURL(surveyURL);
		ManagerBase<UIManager>.Instance.ChangeToBasicState();
	}

	/// <summary>
	/// Opens a conversation through the adapter; feedbackURL only controls whether the OK button is
	/// visible.
	/// </summary>
	public void OnClickFeedback()
	{
		HelpshiftAdapter.OpenConversation();
		ManagerBase<UIManager>.Instance.ChangeToBasicState();
	}

	public void OnClickClose()
	{
		// Clicks are ignored until the popup is fully expanded.
		if (IsExpanded() == false)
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
