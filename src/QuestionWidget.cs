/*
 * Shows a Yes/No or single-Okay confirmation popup and reports the choice once through
 * resultCallback. The callbackFired flag makes the first event win, whether Yes, No, back
 * navigation or shrinking, and a popup that shrinks without a button press reports Cancel. Callers
 * set questionText, oneButtonMode and resultCallback on the instance that ShowWidget returns.
 * UpdateView rewires the button handlers on every view update.
 */
using Core;
using UnityEngine;

public class QuestionWidget : PopupBaseType1
{
    public string questionText;
    public string questionText2;
    public bool oneButtonMode;
    public GOAction<QuestionResult> resultCallback;
    public bool applicationQuit = false;
    public NGUIText.Alignment textAlignment = NGUIText.Alignment.Center;
    public NGUIText.Alignment textAlignment2 = NGUIText.Alignment.Center;

    bool callbackFired = false;
    public QuestionResult result;

    protected override void Start()
    {
        base.Start();
        SetupViewTransform(transform.Find("Child"));
        UICamera.GetInputTouchCount = null;
    }

    protected override void OnUpdateView()
    {
        UpdateView();
    }

    void UpdateView()
    {
        Transform buttonsYes = transform.Find("Child/Buttons/Yes");
        buttonsYes.gameObject.SetActive(oneButtonMode == false);
        // The handlers are cleared before being added so that repeated updates leave one delegate
        // per button.
        buttonsYes.GetComponent<UIButton>().onClick.Clear();
        buttonsYes.GetComponent<UIButton>().onClick.Add(new EventDelegate(OnClickYes));

        Transform buttonsNo = transform.Find("Child/Buttons/No");
        buttonsNo.gameObject.SetActive(oneButtonMode == false);
        buttonsNo.GetComponent<UIButton>().onClick.Clear();
        buttonsNo.GetComponent<UIButton>().onClick.Add(new EventDelegate(OnClickNo));

        Transform buttonsOkay = transform.Find("Child/Buttons/Okay");
        buttonsOkay.gameObject.SetActive(oneButtonMode == true);
        buttonsOkay.GetComponent<UIButton>().onClick.Clear();
        // Okay reports Yes, so one-button callers receive the same result as a Yes click.
        buttonsOkay.GetComponent<UIButton>().onClick.Add(new EventDelegate(OnClickYes));

        UILabel aLabel = transform.Find("Child/Text").GetComponent<UILabel>();
        if (aLabel != null)
        {
            aLabel.alignment = textAlignment;
            aLabel.text = questionText;
        }

        UILabel bLabel = transform.Find("Child/Text2").GetComponent<UILabel>();
        if (bLabel != null)
        {
            bLabel.alignment = textAlignment2;
            bLabel.text = questionText2;
        }
    }

    /// <summary>
    /// Reports Cancel when the popup shrinks away before any button has fired the callback.
    /// </summary>
    protected override void OnEndShrink()
    {
        if (callbackFired == false)
        {
            result = QuestionResult.Cancel;
            callbackFired = true;
            if (resultCallback != null)
                resultCallback.Do(result);
        }
    }

    protected override void OnUpdateState()
    {
    }

    void OnClickYes()
    {
        if (callbackFired == false)
        {
            result = QuestionResult.Yes;
            callbackFired = true;
            if (resultCallback != null)
                resultCallback.Do(result);
        }
        Hide();
    }

    void OnClickNo()
    {
        if (callbackFired == false)
        {
            result = QuestionResult.No;
            callbackFired = true;
            if (resultCallback != null)
                resultCallback.Do(result);
        }
        Hide();
    }

    /// <summary>
    /// Back navigation counts as No.
    /// </summary>
    void OnNavigateBack()
    {
        OnClickNo();
    }
}
