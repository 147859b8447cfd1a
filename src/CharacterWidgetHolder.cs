/*
 * Keeps one overlay per key for a character: 2D locator widgets spawned through the widget manager
 * and keyed by ID string, and 3D cues keyed by CharacterUI3D. Show and the Spawn methods create an
 * object only when its key is absent and reuse it otherwise. Hide and Despawn remove the key and
 * destroy the object, so the next request builds a fresh one. Enabling or disabling this component
 * switches every stored object on or off with it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using QuavaRix.Blueprint;


public class CharacterWidgetHolder : MonoBehaviour
{
	public GameObject currentSpeak;
	/// <summary>
	/// Only Show adds entries here, so keys are limited to the two locator widget IDs it handles.
	/// </summary>
	private Dictionary<string, GameObject> ui2Ds = new Dictionary<string, GameObject>();
	private Dictionary<CharacterUI3D, GameObject> ui3Ds = new Dictionary<CharacterUI3D, GameObject>();

	/// <summary>
	/// Destroys the 2D widgets immediately rather than at end of frame; the null check skips
	/// objects already destroyed elsewhere.
	/// </summary>
	private void OnDestroy()
	{
		foreach(KeyValuePair<string, GameObject> kvp in ui2Ds)
		{
			if(kvp.Value != null)
			{
				DestroyImmediate(kvp.Value);
			}
		}
		ui2Ds.Clear();
	}
	private void OnEnable()
	{
		foreach(KeyValuePair<string, GameObject> kvp in ui2Ds)
		{
			if(kvp.Value != null)
			{
				kvp.Value.gameObject.SetActive(true);
			}
		}
		// Stored objects are toggled explicitly so they appear and vanish with this component;
		// OnDisable below does the reverse.
		foreach(KeyValuePair<CharacterUI3D, GameObject> kvp in ui3Ds)
		{
			if(kvp.Value != null)
			{
				kvp.Value.gameObject.SetActive(true);
			}
		}
	}
	private void OnDisable()
	{
		foreach(KeyValuePair<string, GameObject> kvp in ui2Ds)
		{
			if(kvp.Value != null)
			{
				kvp.Value.gameObject.SetActive(false);
			}
		}
		foreach(KeyValuePair<CharacterUI3D, GameObject> kvp in ui3Ds)
		{
			if(kvp.Value != null)
			{
				kvp.Value.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Spawns the widget on the first call for a known ID, then on every call points it at this
	/// transform and calls its Show; any other ID returns null without spawning.
	/// </summary>
	public WidgetBase Show(string widgetID)
	{
		switch(widgetID)
		{
			case "Avatar Locator Widget":
				if(!ui2Ds.ContainsKey(widgetID))
				{
					ui2Ds.Add(widgetID, WidgetManager.Instance.SpawnWidget("Avatar Locator Widget"));
				}
				var avatarWidget = ui2Ds[widgetID].GetComponent<AvatarLocatorWidget>();
				avatarWidget.visitorID = GetComponent<Identity>().instanceID.id;
				avatarWidget.attachTo = transform;
				avatarWidget.Show();
				return avatarWidget;
			case "Friend Locator Widget":
				if(!ui2Ds.ContainsKey(widgetID))
				{
					ui2Ds.Add(widgetID, WidgetManager.Instance.SpawnWidget("Friend Locator Widget"));
				}
				var friendWidget = ui2Ds[widgetID].GetComponent<FriendLocatorWidget>();
				friendWidget.attachTo = transform;
				friendWidget.Show();
				return friendWidget;
		}
		return null;
	}
	public void Show(string widgetID, bool questMode, long visitorID)
	{
		// Running the basic Show first guarantees the friend widget's entry exists before its
		// visitor ID is written.
		Show(widgetID);
		switch(widgetID)
		{
			case "Friend Locator Widget":
				var friendWidget = ui2Ds[widgetID].GetComponent<FriendLocatorWidget>();
				friendWidget.visitorID = visitorID;
				break;
		}
	}
	public void Hide(string widgetID)
	{
		// Calls the widget's own Hide before removing it; unknown IDs, or IDs not currently shown,
		// are ignored.
		GameObject widget = null;
		switch(widgetID)
		{
			case "Avatar Locator Widget":
				if(ui2Ds.TryGetValue(widgetID, out widget))
				{
					widget.GetComponent<AvatarLocatorWidget>().Hide();
					// The entry is removed and the object destroyed, so the next Show spawns
					// a new widget.
					ui2Ds.Remove(widgetID);
					Destroy(widget);
				}
				break;
			case "Friend Locator Widget":
				if(ui2Ds.TryGetValue(widgetID, out widget))
				{
					widget.GetComponent<FriendLocatorWidget>().Hide();
					ui2Ds.Remove(widgetID);
					Destroy(widget);
				}
				break;
		}
	}
	/// <summary>
	/// Unlike Hide, accepts any stored ID, skips the widget's Hide call and destroys the object
	/// immediately.
	/// </summary>
	public void Despawn(string widgetID)
	{
		GameObject widget = null;
		if(ui2Ds.TryGetValue(widgetID, out widget))
		{
			ui2Ds.Remove(widgetID);
			DestroyImmediate(widget);
		}
	}

	public GameObject GetUI3D(CharacterUI3D ui3D)
	{
		GameObject result;
		if(ui3Ds.TryGetValue(ui3D, out result))
		{
			return result;
		}
		return null;
	}
	public void Despawn(CharacterUI3D ui3D)
	{
		var widget = GetUI3D(ui3D);
		ui3Ds.Remove(ui3D);
		DestroyImmediate(widget);
	}
	/// <summary>
	/// Builds the action cue from a Resources prefab only when none is stored, parents it here with
	/// unit local scale and offsets it 2.1 units up along y from the character; later calls return
	/// the same object.
	/// </summary>
	public GameObject SpawnActionCue()
	{
		GameObject actionCue;
		if(ui3Ds.TryGetValue(CharacterUI3D.ActionCue, out actionCue) == false)
		{
			actionCue = Instantiate(Resources.Load("Prefabs/3D/Action Cue", typeof(GameObject))) as GameObject;
			var character = GetComponent<CharacterBase>();
			actionCue.transform.parent = transform;
			actionCue.transform.localScale = Vector3.one;
			actionCue.name = "_ActionCue";
			var attachToCharacter = actionCue.GetComponent<AttachAsChild>();
			attachToCharacter.targetOffset = new Vector3(0.0f, 2.1f, 0.0f);
			attachToCharacter.Target = character.transform;
			ui3Ds.Add(CharacterUI3D.ActionCue, actionCue);
		}
		return actionCue;
	}
	public GameObject SpawnQuestCue(bool isQuestion = false)
	{
		GameObject questCue;
		// The object name records which variant is live: a stored "_Exclam" cue with isQuestion
		// true fails the name check, is despawned and replaced by a question mark named
		// "_Question".
		var name = isQuestion ? "_Question" : "_Exclam";
		var found = ui3Ds.TryGetValue(CharacterUI3D.QuestCue, out questCue);
		if(found && !name.Equals(questCue.name))
		{
			Despawn(CharacterUI3D.QuestCue);
			found = false;
		}
		if(found == false)
		{
			if(isQuestion)
			{
				questCue = ResourceHelper.SpawnPrefab(E_BUNDLE_TYPE.FX, "ICON_3D_QuestionMarkA01", transform);
			}
			else
			{
				questCue = ResourceHelper.SpawnPrefab(E_BUNDLE_TYPE.FX, "ICON_3D_ExclamationMarkA01", transform);
			}
			var character = GetComponent<CharacterBase>();
			questCue.name = name;
			var attachToCharacter = questCue.GetComponent<AttachAsChild>();
			attachToCharacter.targetOffset = new Vector3(0.0f, 2.1f, 0.0f);
			attachToCharacter.Target = character.transform;
			ui3Ds.Add(CharacterUI3D.QuestCue, questCue);
		}
		return questCue;
	}

	public GameObject SpawnRewardCue(bool isCoin)
	{
		GameObject rewardCue;
		// Same variant swap as the quest cue, but the reward cue sits 2.4 units up, 0.3 above the
		// other cues.
		var name = isCoin ? "_RewardCoin" : "_RewardExp";
		var found = ui3Ds.TryGetValue(CharacterUI3D.RewardCue, out rewardCue);
		if(found && !name.Equals(rewardCue.name))
		{
			Despawn(CharacterUI3D.RewardCue);
			found = false;
		}
		if(found == false)
		{
			if(isCoin)
			{
				rewardCue = ResourceHelper.SpawnPrefab(E_BUNDLE_TYPE.FX, "ICON_3D_Coin", transform);
			}
			else
			{
				rewardCue = ResourceHelper.SpawnPrefab(E_BUNDLE_TYPE.FX, "ICON_3D_Star", transform);
			}
			var character = GetComponent<CharacterBase>();
			rewardCue.name = name;
			var attachToCharacter = rewardCue.GetComponent<AttachAsChild>();
			attachToCharacter.targetOffset = new Vector3(0.0f, 2.4f, 0.0f);
			attachToCharacter.Target = character.transform;
			ui3Ds.Add(CharacterUI3D.RewardCue, rewardCue);
		}
		return rewardCue;
	}
}
