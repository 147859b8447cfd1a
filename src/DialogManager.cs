using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The talk of the town: speech bubbles over characters, the talker of the open dialog, and the
/// talking tree (the system talk) that stands in the town.
/// </summary>
public class DialogManager : ManagerBase<DialogManager>, IUpdatable
{
	public const string SystemTalkSpawnPoint = "TalkTree";

	private readonly List<BubbleTalkDialog> bubbles = new List<BubbleTalkDialog>();
	private GameObject systemTalk;

	/// <summary>
	/// Who speaks in the dialog widget now.
	/// </summary>
	public InstanceID DialogTalkerID { get; set; }

	/// <summary>
	/// The dialog said last that is still open, or null.
	/// </summary>
	public IDialog Current
	{
		get { return bubbles.Count > 0 ? bubbles[bubbles.Count - 1] : null; }
	}

	public override void UnloadTown()
	{
		foreach (var bubble in bubbles)
			bubble.Close();
		bubbles.Clear();
		systemTalk = null;
		DialogTalkerID = InstanceID.InvalidID;
	}

	public void Update()
	{
		for (int i = bubbles.Count - 1; i >= 0; --i)
		{
			bubbles[i].Update();
			if (!bubbles[i].IsOpen)
				bubbles.RemoveAt(i);
		}
	}

	public void Close()
	{
		var current = Current;
		if (current == null)
			return;
		current.Close();
		bubbles.Remove(current as BubbleTalkDialog);
	}

	/// <summary>
	/// A bubble with the text over the character, replacing the one it had.
	/// </summary>
	public BubbleTalkDialog Speak(CharacterBase speaker, string text)
	{
		foreach (var old in bubbles.FindAll(b => b.Speaker == speaker.transform))
		{
			old.Close();
			bubbles.Remove(old);
		}
		var bubble = new BubbleTalkDialog(speaker.transform, text);
		bubbles.Add(bubble);
		return bubble;
	}

	/// <summary>
	/// The player's character says the UI string.
	/// </summary>
	public void SpeakMessage(string messageID)
	{
		Speak(ManagerBase<AvatarManager>.Instance.GetPlayerCharacter(), StringUtil.GetUIString(messageID));
	}

	/// <summary>
	/// Lets the characters near the player greet again, as if the player had just come.
	/// </summary>
	public void ResetRangeEvents()
	{
		ManagerBase<PerceptionManager>.Instance.ResetRanges();
	}

	/// <summary>
	/// Puts the talking tree on the scene's "TalkTree" spawn point, once per town, with its locator.
	/// </summary>
	public void SpawnSystemTalk()
	{
		if (systemTalk != null)
			return;
		Vector3 physicPos;
		float angle;
		if (!SceneHelper.FindSpawnPoint(SystemTalkSpawnPoint, out physicPos, out angle))
			return;
		systemTalk = ResourceHelper.SpawnPrefab(E_BUNDLE_TYPE.World, SystemTalkSpawnPoint) ?? new GameObject(SystemTalkSpawnPoint);
		systemTalk.transform.position = physicPos;
		systemTalk.transform.rotation = Quaternion.Euler(0f, angle, 0f);
		GOHelper.GetComponent<Identity>(systemTalk).instanceID = new InstanceID(IdentifierType.Talktree, 1);
		GOHelper.GetComponent<Talk>(systemTalk);
		// In the player's own town its locator marks it while it is off the screen.
		if (ManagerBase<DataManager>.Instance.IsInMyTown())
			GOHelper.GetComponent<WidgetHolder>(systemTalk).Show("TalkTree Locator Widget");
	}
}
