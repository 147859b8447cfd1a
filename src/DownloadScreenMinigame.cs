/*
 * Drives a download screen that shows asset bundle progress and can host a tap-to-score minigame.
 * DisplayProgress records each bundle name it is given, picks a rotating random description, and
 * fills the progress bar and labels. MiniGameSet fills the tip labels, shows the MiniGame object,
 * wires nine farm slots to the two scoring handlers and sets isMinigameMode. The score exists only
 * as text in a label, which is parsed and rewritten on each successful click. FinishMiniGame
 * copies that score onto the finish panel, whose click handler comes from SetMiniGameDelegate, and
 * DisappearMiniGame hides both panels and clears the mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DownloadScreenMinigame : WidgetBase
{
	/// <summary>
	/// Distinct bundle names seen so far; repeated names are not counted again, and its Count is
	/// the current number shown in the progress text.
	/// </summary>
	private HashSet<string> assetBundles = new HashSet<string>();

	private bool opaqueBackground;

	public bool isMinigameMode;

	/// <summary>
	/// Static, so all instances share it; each MiniGameSet call replaces it with a fresh list.
	/// </summary>
	private static List<MinigameFarmSlot> minigameFarmSlots;

	/// <summary>
	/// Zero means no description has been chosen yet; otherwise 1 to 5 selects the
	/// ABProgress_Download key suffix.
	/// </summary>
	private int progressDescIndex;

	private float progressDescSelectedAt;

	protected override void OnDestroy()
	{
		// Cancels every LeanTween tween, not only tweens started by this widget.
		LeanTween.cancelAll();
	}

	public bool IsOpaqueBackground()
	{
		return this.opaqueBackground;
	}

	public void DisplayProgress(string bundleName, AssetBundleLoader.AssetProgress abProgress)
	{
		UIProgressBar component = base.transform.Find("Anchor/Progress").GetComponent<UIProgressBar>();
		UILabel component2 = base.transform.Find("Anchor/Progress/Offset/Current").GetComponent<UILabel>();
		UILabel component3 = base.transform.Find("Anchor/Progress/Offset/Total").GetComponent<UILabel>();
		if (!this.assetBundles.Contains(bundleName))
		{
			this.assetBundles.Add(bundleName);
			// The description changes only when a new bundle name arrives and either none is
			// chosen yet or the last pick is over 10 seconds old; a new bundle 12 seconds after a
			// pick gets a new index.
			if (this.progressDescIndex == 0 || Time.time - this.progressDescSelectedAt > 10f)
			{
				// The integer Range excludes its maximum, so 0 to 4 plus 1 gives 1 to 5.
				this.progressDescIndex = UnityEngine.Random.Range(0, 5) + 1;
				this.progressDescSelectedAt = Time.time;
			}
		}
		// Progress of exactly 0 or 1 uses the checksum wording; anything between uses the download
		// wording.
		if (abProgress.progress == 0f || abProgress.progress == 1f)
		{
			component3.text = StringUtil.GetAppUIString("ABProgress_CheckSum", this.assetBundles.Count.ToString(), abProgress.bundleCount.ToString(), null, null);
		}
		else
		{
			component3.text = StringUtil.GetAppUIString("ABProgress_DownloadSum", this.assetBundles.Count.ToString(), abProgress.bundleCount.ToString(), null, null);
		}
		component.value = abProgress.progress;
		// The percentage is truncated, so 0.456 shows 45.
		component2.text = StringUtil.GetAppUIString("ABProgress_Download" + this.progressDescIndex.ToString(), ((int)(abProgress.progress * 100f)).ToString(), null, null, null);
	}
	
	public void DisappearMiniGame()
	{
		Transform transform = base.transform.Find("MiniGame/FinishGame");
		if (transform.gameObject.activeSelf)
		{
			transform.gameObject.SetActive(false);
		}

		Transform transform2 = base.transform.Find("MiniGame");
		// Returns early when MiniGame is already hidden, leaving isMinigameMode unchanged.
		if (transform2.gameObject.activeSelf == false)
		{
			return;
		}

		if (transform2.gameObject.activeSelf)
		{
			transform2.gameObject.SetActive(false);
		}
		this.isMinigameMode = false;
	}

	public void MiniGameSet()
	{
		Transform t = base.transform.Find("MiniGame");

		UILabel component = t.Find("Tip01/Title").GetComponent<UILabel>();
		component.text = StringUtil.GetAppUIString("Minigame_Tip_Title");
		UILabel component2 = t.Find("Tip01/Message").GetComponent<UILabel>();
		component2.text = StringUtil.GetAppUIString("Minigame_Tip_Desc1");

		UILabel component3 = t.Find("Tip02/Title").GetComponent<UILabel>();
		component3.text = StringUtil.GetAppUIString("Minigame_Tip_Title");
		UILabel component4 = t.Find("Tip02/Message").GetComponent<UILabel>();
		component4.text = StringUtil.GetAppUIString("Minigame_Tip_Desc2");

		UILabel component5 = t.Find("Score/ScoreTitle").GetComponent<UILabel>();
		component5.text = StringUtil.GetAppUIString("Minigame_Score");
		
		t.gameObject.SetActive(true);

        minigameFarmSlots = new List<MinigameFarmSlot>();

        // Expects children named MiniGame Farm Slot 0 through 8, and each slot receives its index.
        for(int i = 0; i < 9; ++i)
        {
            minigameFarmSlots.Add(base.transform.Find("MiniGame/Farms/MiniGame Farm Slot " + i).GetComponent<MinigameFarmSlot>());
            // The handlers are bound by method name, so renaming SetWildPigScore or SetFarmScore
            // breaks this wiring.
            minigameFarmSlots[i].UpdateDelegateSlot(i, new EventDelegate(this, "SetWildPigScore"), new EventDelegate(this, "SetFarmScore"));
        }

		this.isMinigameMode = true;
	}
	
	private void SetWildPigScore(GameObject selected)
	{
		MinigameFarmSlot component = selected.GetComponent<MinigameFarmSlot>();

		// No points are given unless the slot reports that the pig action succeeded.
		if (component.ClickPigAction() == false)
		{
			return;
		}

		UILabel scoreLabel = base.transform.Find("MiniGame/Score/ScoreBox/Score").GetComponent<UILabel>();
		// The label text must parse as an int; a negative value is raised to 0 before 20 is added.
		int newScore = int.Parse(scoreLabel.text);

		if (newScore < 0)
		{
			newScore = 0;
		}

		newScore += 20;
		scoreLabel.text = newScore + string.Empty;
	}

	private void SetFarmScore(GameObject selected)
	{
		MinigameFarmSlot component = selected.GetComponent<MinigameFarmSlot>();
        if (component.ClickFarmAction() == false)
        {
			return;
        }
				
		UILabel scoreLabel = base.transform.Find("MiniGame/Score/ScoreBox/Score").GetComponent<UILabel>();
		int newScore = int.Parse(scoreLabel.text);

		if (newScore < 0)
		{
			newScore = 0;
		}

		// A farm action is worth 50, so a score of 30 becomes 80.
		newScore += 50;
		scoreLabel.text = newScore + string.Empty;
	}

	public void FinishMiniGame()
	{
		Transform t = base.transform.Find("MiniGame/FinishGame");

		UILabel scoreTitle = t.Find("Score/ScoreTitle").GetComponent<UILabel>();
		scoreTitle.text = StringUtil.GetAppUIString("Minigame_Score");
		UILabel title = t.Find("Title").GetComponent<UILabel>();
		title.text = StringUtil.GetAppUIString("Minigame_GameEnd_Title");
		UILabel desc1 = t.Find("ScoreBG/ScoreBGBox/Desc01").GetComponent<UILabel>();
		desc1.text = StringUtil.GetAppUIString("Minigame_GameEnd_Desc1");
		UILabel desc2 = t.Find("ScoreBG/ScoreBGBox/Desc02").GetComponent<UILabel>();
		desc2.text = StringUtil.GetAppUIString("Minigame_GameEnd_Desc2");

		t.gameObject.SetActive(true);

		UILabel finishScoreLabel = base.transform.Find("MiniGame/FinishGame/Score/ScoreBox/Score").GetComponent<UILabel>();
		// Runs after the panel is shown and copies the live score text onto the finish panel.
		finishScoreLabel.text = base.transform.Find("MiniGame/Score/ScoreBox/Score").GetComponent<UILabel>().text;
	}

	public void FinishMiniGameClick()
	{
		Transform transform = base.transform.Find("MiniGame/FinishGame");
		if (transform.gameObject.activeSelf)
		{
			transform.gameObject.SetActive(false);
		}
	}

	public void SetMiniGameDelegate(EventDelegate OnClickFinish)
	{
		Transform t = base.transform.Find("MiniGame/FinishGame");

		UIEventTrigger com2 = t.GetComponent<UIEventTrigger>();
		// Set replaces any existing onClick delegates rather than adding to them.
		EventDelegate.Set(com2.onClick, OnClickFinish);
	}
}
