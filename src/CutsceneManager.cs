using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using QuavaRix;
using UnityEngine;

/// <summary>
/// Plays the tutorial cutscenes. The avatar's current tutorial (MyAvatarData.Tutorial) names a
/// record of the Tutorial table; the records in ID order are played by the cutscene classes in
/// TutorialOrder, one after another, each saved as closed on the server when it ends and followed
/// by the next.
/// </summary>
public class CutsceneManager : ManagerBase<CutsceneManager>
{
	/// <summary>
	/// The cutscene of the n-th Tutorial record (in ID order).
	/// </summary>
	private static readonly Type[] TutorialOrder =
	{
		typeof(T_MeetWiz),
		typeof(T_SeedCrop),
		typeof(T_BuyLivestock),
		typeof(T_FeedLivestock),
		typeof(T_BuyFarm),
		typeof(T_ChangeName),
		typeof(T_BuyRanch),
		typeof(T_RoadShop),
		typeof(T_Fishing),
		typeof(T_WildObject),
		typeof(T_Gacha),
		typeof(T_SiteOpen),
		typeof(T_FieldDeco),
		typeof(T_House),
		typeof(T_OrderBoard),
		typeof(T_Dock),
		typeof(T_ThemeShop),
		typeof(T_RailroadCrossing),
		typeof(T_PondFishing),
	};

	private readonly Dictionary<Type, int> tutorialRefs = new Dictionary<Type, int>();
	private JobRunner runner;
	private Coroutine playing;
	private ICutscene current;

	public bool IsPlaying
	{
		get { return current != null; }
	}

	public JobRunner Runner
	{
		get
		{
			if (runner == null)
			{
				var go = new GameObject("Cutscene Runner");
				UnityEngine.Object.DontDestroyOnLoad(go);
				runner = GOHelper.GetComponent<JobRunner>(go);
			}
			return runner;
		}
	}

	public override void UnloadTown()
	{
		Stop();
	}

	public override void UnloadGame()
	{
		Stop();
		tutorialRefs.Clear();
	}

	/// <summary>
	/// True while the avatar has a tutorial that a cutscene plays.
	/// </summary>
	public bool HasTutorial()
	{
		return GetCutsceneType(CurrentTutorialRef()) != null;
	}

	public QuavaRix.Blueprint.Tutorial GetTutorialRef(ICutscene cutscene)
	{
		int refID;
		if (!TutorialRefs().TryGetValue(cutscene.GetType(), out refID))
			return null;
		return BlueprintStorage.Instance.Tables.Tutorial[refID];
	}

	/// <summary>
	/// Starts the avatar's current tutorial unless one is playing or it cannot play here.
	/// </summary>
	public void StartNextTutorial()
	{
		if (IsPlaying)
			return;

		var type = GetCutsceneType(CurrentTutorialRef());
		if (type == null)
			return;

		var cutscene = (ICutscene)Activator.CreateInstance(type);
		var tutorial = cutscene as TutorialBase;
		if (tutorial != null && !tutorial.IsCanPlay())
			return;

		current = cutscene;
		playing = Runner.StartCoroutine(Play(cutscene));
	}

	/// <summary>
	/// A closed tutorial moves the avatar on to the next record of the table, or to none after
	/// the last.
	/// </summary>
	public void OnTutorialChanged(int tutorialRef, TutorialState state)
	{
		if (state != TutorialState.Closed)
			return;

		var avatar = ManagerBase<DataManager>.Instance.GetMyAvatar();
		var ids = BlueprintStorage.Instance.Tables.Tutorial.Records.Keys.OrderBy(id => id).ToList();
		int next = ids.FindIndex(id => id > tutorialRef);
		avatar.Tutorial = next >= 0 ? new Tutorial { TutorialRef = ids[next] } : null;
	}

	public void Stop()
	{
		if (playing != null && runner != null)
			runner.StopCoroutine(playing);
		playing = null;
		current = null;
		if (runner != null)
			runner.StopAllCoroutines();
	}

	private IEnumerator Play(ICutscene cutscene)
	{
		// Starts on the next frame: the caller (the town's fade-in) puts the UI in its basic state
		// right after StartNextTutorial, which would close the first talk at once.
		yield return null;
		int tutorialRef = CurrentTutorialRef();
		yield return cutscene.Prepare();
		yield return cutscene.Play();
		playing = null;
		current = null;
		CutsceneUITrigger.ClearTrigger(true);
		// The lesson's save has moved the avatar to the next record (OnTutorialChanged runs before
		// the save's ack handler), whose lesson goes on from where this one ended; a lesson that
		// ended unsaved is not played again here.
		if (CurrentTutorialRef() != tutorialRef)
			StartNextTutorial();
	}

	private int CurrentTutorialRef()
	{
		var avatar = ManagerBase<DataManager>.Instance.GetMyAvatar();
		return avatar != null && avatar.Tutorial != null ? avatar.Tutorial.TutorialRef : 0;
	}

	private Type GetCutsceneType(int tutorialRef)
	{
		foreach (var pair in TutorialRefs())
		{
			if (pair.Value == tutorialRef)
				return pair.Key;
		}
		return null;
	}

	private Dictionary<Type, int> TutorialRefs()
	{
		if (tutorialRefs.Count == 0)
		{
			var ids = BlueprintStorage.Instance.Tables.Tutorial.Records.Keys.OrderBy(id => id).ToList();
			for (int i = 0; i < ids.Count && i < TutorialOrder.Length; ++i)
				tutorialRefs[TutorialOrder[i]] = ids[i];
		}
		return tutorialRefs;
	}
}
