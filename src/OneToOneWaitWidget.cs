/*
 * Shows the requester's side of a one-to-one chat proposal. It is either a blocked notice with a
 * close button, or a waiting message with a countdown that returns the UI to its basic state at
 * expiry. SetProposeResult picks between the two and starts the countdown only in the waiting
 * case.
 */
using System.Collections;

using UnityEngine;
using QuavaRix;
using Core;

public class OneToOneWaitWidget : PopupBaseTooltip
{
    private System.DateTime expireAt;

    protected override void Start()
    {
        base.Start();
        SetupViewTransform(transform.Find("Child"));
    }

    protected override void OnUpdateView()
    {

    }

    public void SetProposeResult(bool isBlock, System.DateTime expireAt)
    {
        // Stopping any earlier countdown first means a repeated result does not leave two timers
        // writing the label.
        StopAllCoroutines();

        if (isBlock)
        {
            transform.Find("Child/Close").gameObject.SetActive(true);
            transform.Find("Child/Timer").gameObject.SetActive(false);

            transform.Find("Child/Info").GetComponent<UILabel>().text = StringUtil.GetUIString("Alert_OneToOne_Block");
        }
        else
        {
            transform.Find("Child/Close").gameObject.SetActive(false);
            transform.Find("Child/Timer").gameObject.SetActive(true);

            transform.Find("Child/Info").GetComponent<UILabel>().text = StringUtil.GetUIString("Alert_OneToOne_Wait");

            //만료시간 체킹
            this.expireAt = expireAt;
            StartCoroutine(CalcExpireTime());
        }
    }

    private IEnumerator CalcExpireTime()
    {
        UILabel timerText = transform.Find("Child/Timer/Text").GetComponent<UILabel>();
        while (true)
        {
            // Remaining time is worked out from the server clock on each 0.2 second tick. The
            // label is written before the zero check, so its last update shows the expired value.
            System.TimeSpan remainTime = expireAt - ManagerBase<NetworkManager>.Instance.Now;

            timerText.text = StringUtil.GetShortTimeSpanString(remainTime);

            if (remainTime <= System.TimeSpan.Zero)
            {
                ManagerBase<UIManager>.Instance.ChangeToBasicState();
                yield break;
            }

            yield return new WaitForSeconds(0.2f);
        }
    }

    public void OnClickClose()
    {
        // Close does nothing unless the popup is expanded, and it stops the countdown before
        // leaving the view.
        if (IsExpanded() == false)
            return;

        StopAllCoroutines();
        ManagerBase<UIManager>.Instance.ChangeToBasicState();
    }

    /// <summary>
    /// The handler is empty, so back navigation does nothing on this popup.
    /// </summary>
    private void OnNavigateBack()
    {

    }
}
