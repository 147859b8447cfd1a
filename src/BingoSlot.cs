/*
 * Draws one bingo board cell by activating exactly one of four children: Opened, Closed, Disabled
 * or Break. UpdateSlot stores the box and binds the click delegate, passing this slot's
 * GameObject, to every event trigger under the cell. SetupView then picks the child from the box
 * state, sets the action icon and gift box, and looks up the action description that the tooltip
 * reads. Tween ids are kept so OnDisable can cancel running effects.
 */
using UnityEngine;
using System.Collections.Generic;

public class BingoSlot : MonoBehaviour
{
    public QuavaRix.BingoBox bingoBox;
    /// <summary>
    /// Read by BingoTooltipWidget for its label; rebuilt on every SetupView.
    /// </summary>
    public string actionDesc;

    int         colorEffectId;
    int         scaleEffectId;

    void OnDisable()
    {
        if(colorEffectId != 0)
        {
            LeanTween.cancel(colorEffectId);
        }

        if(scaleEffectId != 0)
        {
            LeanTween.cancel(scaleEffectId);
        }
    }

    /// <summary>
    /// Used for cells outside play; leaves only Disabled active.
    /// </summary>
    public void SetDisableSlot()
    {
        transform.Find("Opened").gameObject.SetActive(false);
		transform.Find("Closed").gameObject.SetActive(false);
        transform.Find("Disabled").gameObject.SetActive(true);
        transform.Find("Break").gameObject.SetActive(false);
    }

    public void SetBreakTimeSlot()
    {
        transform.Find("Opened").gameObject.SetActive(false);
		transform.Find("Closed").gameObject.SetActive(false);
        transform.Find("Disabled").gameObject.SetActive(false);
        transform.Find("Break").gameObject.SetActive(true);
    }

    public void UpdateSlot(QuavaRix.BingoBox bingoBox, EventDelegate onClickSlot)
    {
        this.bingoBox = bingoBox;

        // Passing true includes inactive children, so triggers under currently hidden state
        // children are bound too.
        var eventTriggers = GetComponentsInChildren<UIEventTrigger>(true);

        // The first delegate parameter is overwritten in place and resolves to this slot's
        // gameObject field.
        onClickSlot.parameters[0] = new EventDelegate.Parameter { obj = this, field = "gameObject" };
        foreach(var item in eventTriggers)
        {
            EventDelegate.Set(item.onClick, onClickSlot);
            TDoubleClickButton.CheckUpdate(item.gameObject);
        }

        SetupView();
    }

    void SetupView()
    {
        // A Rewarded box shows the "Closed" child; Opened and Closed states both show "Opened".
        if(bingoBox.BoxState == QuavaRix.BingoBoxState.Rewarded)
        {
            transform.Find("Opened").gameObject.SetActive(false);
			transform.Find("Closed").gameObject.SetActive(true);
	        transform.Find("Disabled").gameObject.SetActive(false);
            transform.Find("Break").gameObject.SetActive(false);
        }
        else
        {
	        transform.Find("Opened").gameObject.SetActive(true);
			transform.Find("Closed").gameObject.SetActive(false);
	        transform.Find("Disabled").gameObject.SetActive(false);
            transform.Find("Break").gameObject.SetActive(false);

			var icon = transform.Find("Opened/Icon").GetComponent<UITexture>();
			var onOff = "_On";
			// The icon texture name is the action's enum name plus "_On".
			icon.mainTexture = ResourceHelper.GetBingoIconTexture(bingoBox.Action.ToString() + onOff);
			// The gift box appears only while the box state is Closed.
			transform.Find("Opened/GiftBox").gameObject.SetActive(bingoBox.BoxState == QuavaRix.BingoBoxState.Closed);
        }

        actionDesc = string.Empty;
        // Matches by enum name string with no break, so the last matching record wins; with no
        // match the description stays empty.
        foreach(var item in BlueprintStorage.Instance.Tables.BingoMissionReward.Records)
        {
            if(item.Value.Action.ToString() == bingoBox.Action.ToString())
            {
                actionDesc = item.Value.L10N().ExtName;
            }
        }
    }
    
    public void PlayEffect()
    {
        StartCoroutine(PlayScaleEffect());
    }

    System.Collections.IEnumerator PlayScaleEffect()
    {
        var time = 0.15f;

        // Pulses to 1.1 and back twice, four 0.15 s steps, 0.6 s in total.
        scaleEffectId = LeanTween.scale(this.gameObject, new Vector3(1.1f, 1.1f, 1.1f), time).id;
        yield return new WaitForSeconds(time);

        scaleEffectId = LeanTween.scale(this.gameObject, Vector3.one, time).id;
        yield return new WaitForSeconds(time);

        scaleEffectId = LeanTween.scale(this.gameObject, new Vector3(1.1f, 1.1f, 1.1f), time).id;
        yield return new WaitForSeconds(time);

        scaleEffectId = LeanTween.scale(this.gameObject, Vector3.one, time).id;
    }
    
    System.Collections.IEnumerator PlayColorEffect()
    {
        var time   = 0.15f;

        var bg = transform.Find("Opened/Frame").gameObject;
        var check = transform.Find("Closed/Check").gameObject;

        // Each pair of assignments leaves colorEffectId holding the Check tween's id; both objects
        // dim to half grey and return twice.
        colorEffectId = LeanTween.color(bg, new Color(0.5f, 0.5f, 0.5f, 1f), time).id;
        colorEffectId = LeanTween.color(check, new Color(0.5f, 0.5f, 0.5f, 1f), time).id;
        yield return new WaitForSeconds(time);

        colorEffectId = LeanTween.color(bg, new Color(1f, 1f, 1f, 1f), time).id;
        colorEffectId = LeanTween.color(check, new Color(1f, 1f, 1f, 1f), time).id;
        yield return new WaitForSeconds(time);

        colorEffectId = LeanTween.color(bg, new Color(0.5f, 0.5f, 0.5f, 1f), time).id;
        colorEffectId = LeanTween.color(check, new Color(0.5f, 0.5f, 0.5f, 1f), time).id;
        yield return new WaitForSeconds(time);

        colorEffectId = LeanTween.color(bg, new Color(1f, 1f, 1f, 1f), time).id;
        colorEffectId = LeanTween.color(check, new Color(1f, 1f, 1f, 1f), time).id;
    }
}
