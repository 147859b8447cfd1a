using UnityEngine;

/// <summary>
/// A speech bubble ("BubbleTalk Widget", its text in "Text") over a character's head, which it
/// follows on screen until it closes after GameConfig.BubbleTalkTime seconds.
/// </summary>
public class BubbleTalkDialog : IDialog
{
	public const string WidgetID = "BubbleTalk Widget";
	public const float HeadHeight = 2.2f;

	private readonly Transform speaker;
	private readonly float closeAt;
	private GameObject bubble;

	public BubbleTalkDialog(Transform speaker, string text)
	{
		this.speaker = speaker;
		closeAt = Time.time + GameConfig.BubbleTalkTime;
		bubble = ManagerBase<WidgetManager>.Instance.SpawnWidget(WidgetID);
		var label = bubble.transform.Find("Text");
		if (label != null)
		{
			var uiLabel = label.GetComponent<UILabel>();
			uiLabel.text = text;
			uiLabel.color = GameConfig.BubbleTalkTintColor;
		}
		Follow();
	}

	public Transform Speaker
	{
		get { return speaker; }
	}

	public bool IsOpen
	{
		get { return bubble != null; }
	}

	/// <summary>
	/// Keeps the bubble over the speaker; closes it when its time is up or the speaker is gone.
	/// </summary>
	public void Update()
	{
		if (bubble == null)
			return;
		if (speaker == null || Time.time >= closeAt)
			Close();
		else
			Follow();
	}

	public void Close()
	{
		if (bubble == null)
			return;
		ManagerBase<WidgetManager>.Instance.DestroyWidget(bubble);
		bubble = null;
	}

	private void Follow()
	{
		if (speaker == null || GameManager.Scene == null || GameManager.Scene.MainCamera == null)
			return;
		Vector3 screenPos = GameManager.Scene.MainCamera.WorldToScreenPoint(speaker.position + Vector3.up * HeadHeight);
		screenPos.z = 0f;
		bubble.transform.position = ManagerBase<WidgetManager>.Instance.GetCamera().ScreenToWorldPoint(screenPos);
	}
}
