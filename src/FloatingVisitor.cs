/*
 * Shows a floating notice when a visitor joins or leaves, animates it with three inspector curves
 * and then destroys it. PlayWithMsg sets the text and starts PlayCurves. The destroying flag keeps
 * OnDisable and the coroutine from destroying the object twice.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Core;
using Talkative;
using QuavaRix;

public class FloatingVisitor : MonoBehaviour
{
	public AnimationCurve scaleCurve = null;
	public AnimationCurve yCurve = null;
	public AnimationCurve alphaCurve = null;

	bool destroying = false;
	Transform translationT = null;
	UILabel messageLabel = null;
	UISprite background = null;

	void Awake()
	{
		translationT = transform.Find("Child");
		messageLabel = translationT.Find("Message").GetComponent<UILabel>();
		background = translationT.Find("BG").GetComponent<UISprite>();
	}

	void OnDisable()
	{
		if (!destroying) {
			destroying = true;
			Destroy(gameObject);
		}
	}

	public void PlayWithMsg(string userName, long avatarId, bool isLeave)
	{
		string message = string.Empty;
		// A leave always uses the leave notice; a join uses the owner notice when avatarId matches
		// the resident's ID, otherwise the join notice. The name is wrapped in an NGUI colour tag.
		if (avatarId == ManagerBase<DataManager>.Instance.GetResident().ID)
		{
			message = isLeave ? StringUtil.GetUIString("Visitor_LeaveNotice", "[00b080]" + userName + "[-]") : StringUtil.GetUIString("Visitor_OwnerNotice", "[00b080]" + userName + "[-]");
		}
		else
		{
			message = isLeave ? StringUtil.GetUIString("Visitor_LeaveNotice", "[00b080]" + userName + "[-]") : StringUtil.GetUIString("Visitor_JoinNotice", "[00b080]" + userName + "[-]");
		}

		messageLabel.text = message;

		StartCoroutine(PlayCurves());
	}

	IEnumerator PlayCurves()
	{
		AnimationCurve bgCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));

		background.alpha = 0f;

		float t = 0f;
		// AnimationCurve.length is a keyframe count, so the loop runs until t passes the largest
		// count; curves with 3, 4 and 2 keys run for about 4 seconds.
		int maxTime = Mathf.Max(scaleCurve.length, Mathf.Max(yCurve.length, alphaCurve.length));
		while (t <= maxTime)
		{
			float scale = scaleCurve.Evaluate(t);
			float y = yCurve.Evaluate(t);
			float alpha = alphaCurve.Evaluate(t);
			float bgAlpha = bgCurve.Evaluate(t);

			transform.localScale = new Vector3(scale, scale, scale);
			translationT.localPosition = new Vector3(translationT.localPosition.x, y, translationT.localPosition.z);
			messageLabel.alpha = alpha;
			// The background follows the label's alpha and switches to the linear bgCurve only
			// when the label alpha is above 1.
			if (1f < alpha)
			{
				background.alpha = bgAlpha;
			}
			else
			{
				background.alpha = alpha;
			}

			t += Time.deltaTime;

			yield return null;
		}

		destroying = true;

		Destroy(gameObject);
	}
}
