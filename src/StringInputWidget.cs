/*
 * Shows a text-input popup configured by its public fields and reports the outcome through
 * resultCallback. UpdateView rewires the OK and No buttons, fills in the title, question texts and
 * default value when they are not empty, and shows a length counter. callbackFired lets only the
 * first of Yes, No or Cancel reach the callback. Closing without a click reports Cancel with the
 * current input.
 */
using UnityEngine;
using QuavaRix;

public class StringInputWidget : PopupBaseType1
{
    public enum Result
    {
        None,
        Yes,
        No,
        Cancel,
    }

    public delegate void OnResult(Result result, object userData, string inputString);

    public UIInput uiInput;
    public string title;
    public string questionText;
    public string questionText2;
    public string defaultText;
    public int maxLength;
    public OnResult resultCallback;
    public object userData;
    /// <summary>
    /// Keeps resultCallback to at most one call per instance; this matters because clicking OK or
    /// No also hides the popup, and OnEndShrink then checks this flag.
    /// </summary>
    private bool callbackFired;
    public Result result;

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

    private void UpdateView()
    {
        uiInput.characterLimit = maxLength;

        Transform okTr = transform.Find("Child/Buttons/OK");
        // onClick is cleared before the handler is added, so repeated view updates don't stack
        // duplicate handlers.
        okTr.GetComponent<UIButton>().onClick.Clear();
        okTr.GetComponent<UIButton>().onClick.Add(new EventDelegate(OnClickYes));

        Transform noTr = transform.Find("Child/Buttons/No");
        noTr.GetComponent<UIButton>().onClick.Clear();
        noTr.GetComponent<UIButton>().onClick.Add(new EventDelegate(OnClickNo));

        // An empty string leaves the label's existing text unchanged.
        if (questionText != string.Empty)
        {
            UILabel questionTextLabel = transform.Find("Child/InputView/Text").GetComponent<UILabel>();
            if (questionTextLabel != null)
            {
                questionTextLabel.text = questionText;
            }
        }

        if (questionText2 != string.Empty)
        {
            UILabel questionTextLabel = transform.Find("Child/InputView/Text2").GetComponent<UILabel>();
            if (questionTextLabel != null)
            {
                questionTextLabel.text = questionText2;
            }
        }

        if (title != string.Empty)
        {
            WidgetTitle widgetTitle = transform.Find("Child/Title/WidgetTitle").GetComponent<WidgetTitle>();
            if (widgetTitle != null)
            {
                widgetTitle.SetString(title);
            }
        }

        if (defaultText != string.Empty)
        {
            uiInput.value = defaultText;
        }

        // The counter reads "length/max", e.g. 5/20 for five characters with a limit of 20.
        uiInput.transform.Find("Count").GetComponent<UILabel>().text = uiInput.value.Length.ToString() + "/" + maxLength.ToString();
    }

    protected override void OnEndShrink()
    {
        if (!callbackFired)
        {
            result = Result.Cancel;
            callbackFired = true;

            if (resultCallback != null)
            {
                resultCallback(result, userData, uiInput.value);
            }
        }
    }

    private void OnClickYes()
    {
        if (!callbackFired)
        {
            result = Result.Yes;
            callbackFired = true;

            if (resultCallback != null)
            {
                resultCallback(result, userData, uiInput.value);
            }
        }

        Hide();
    }

    private void OnClickNo()
    {
        if (!callbackFired)
        {
            result = Result.No;
            callbackFired = true;

            if (resultCallback != null)
            {
                resultCallback(result, userData, uiInput.value);
            }
        }

        Hide();
    }

    void OnNavigateBack()
    {
        OnClickNo();
    }

    public void OnSubmit()
    {
        uiInput.transform.Find("Count").GetComponent<UILabel>().text = uiInput.value.Length.ToString() + "/" + maxLength.ToString();
    }

}
