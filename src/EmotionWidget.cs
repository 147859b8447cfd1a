using UnityEngine;
using QuavaRix.Blueprint;

/// <summary>
/// Side panel of emotes: one slot per emotion record, named by its index. A slot dragged onto the
/// player's own avatar plays the emote (DragDropEmotionSlot).
/// </summary>
public class EmotionWidget : PopupBaseSlideH
{
	public GameObject slotPrefab;
	public UIGrid slotGrid;

	protected override void Start()
	{
		base.Start();
		SetupViewTransform(transform.Find("Child"));
	}

	protected override void OnUpdateView()
	{
		foreach (Emotion emotion in BlueprintStorage.Instance.Tables.Emotion.Records.Values)
		{
			string name = emotion.Index.ToString();
			Transform slot = slotGrid.transform.Find(name);
			if (slot == null)
			{
				slot = NGUITools.AddChild(slotGrid.gameObject, slotPrefab).transform;
				slot.name = name;
			}
			// A slot dragged out last time (DragDropEmotionSlot hides it) is back.
			slot.gameObject.SetActive(true);
			slot.Find("Icon").GetComponent<UISprite>().spriteName = "Emotion_" + name;
		}
		slotGrid.Reposition();
	}

	public void OnClickClose()
	{
		if (IsExpanded())
		{
			Hide();
		}
	}

	public void OnNavigateBack()
	{
		OnClickClose();
	}
}
