/*
 * Fills the two sides of one guidebook sheet through separate UpdatePage calls. The front side
 * shows the catch record, the star count, the hourly fee and three size-grade reward slots. The
 * back side shows the fish's name, icon, rarity, habitat and fishing float icons. The front side's
 * fish and record are kept in frontData, so a later reward click can send that fish's ID; the
 * front must therefore be drawn before OnClickFrontCollectReward can act.
 */
using UnityEngine;

public class FishGuidebookPageSlot : MonoBehaviour
{
  /// <summary>
  /// Fish IDs last drawn on each side; they keep their old values when a side is drawn empty.
  /// </summary>
  public int frontRef;
  public int backRef;

  /// <summary>
  /// Fish and player record of the front side, read by OnClickFrontCollectReward.
  /// </summary>
  private FishGuidebookWidget.GuidebookRecord frontData;

  public void UpdatePage(TPageView.PageSides side, int pageNumber, QuavaRix.Blueprint.Fish fishRef, QuavaRix.FishBookItem fishGuidebook)
  {
    Transform pageSide = transform.Find(side.ToString());
    pageSide.Find("Page").GetComponent<UILabel>().text = pageNumber.ToString();

    // With neither a fish nor a record, the side shows only its page number; this is how the empty
    // first and last sheets are drawn.
    if (fishRef == null && fishGuidebook == null)
    {
      pageSide.Find("Content").gameObject.SetActive(false);
      return;
    }

    // Front page.
    if (side == TPageView.PageSides.Front)
    {
      frontRef = fishRef.ID;
      frontData = new FishGuidebookWidget.GuidebookRecord()
      {
        fishRef = fishRef,
        data = fishGuidebook,
      };

      Transform page = pageSide.Find("Content");
      // A null record means the fish isn't in the player's book yet: the Inactive view shows, and
      // every reward slot gets size 0 and not done, so each one shows its Off child with that
      // grade's crystal reward.
      if (fishGuidebook == null)
      {
        page.Find("Active").gameObject.SetActive(false);
        page.Find("Inactive").gameObject.SetActive(true);

        Transform rewardTable = page.Find("Reward/Grid");
        UpdateRewardSlot(rewardTable.Find("1"), 0f, FindFishGrade(fishRef.ID, 1).CrystalReward, false);
        UpdateRewardSlot(rewardTable.Find("2"), 0f, FindFishGrade(fishRef.ID, 2).CrystalReward, false);
        UpdateRewardSlot(rewardTable.Find("3"), 0f, FindFishGrade(fishRef.ID, 3).CrystalReward, false);
      }
      else
      {
        page.Find("Active").gameObject.SetActive(true);
        page.Find("Inactive").gameObject.SetActive(false);

        Transform rewardTable = page.Find("Reward/Grid");
        UpdateRewardSlot(rewardTable.Find("1"), fishGuidebook.SizeGrade1, FindFishGrade(fishRef.ID, 1).CrystalReward, fishGuidebook.RewardGrade1);
        UpdateRewardSlot(rewardTable.Find("2"), fishGuidebook.SizeGrade2, FindFishGrade(fishRef.ID, 2).CrystalReward, fishGuidebook.RewardGrade2);
        UpdateRewardSlot(rewardTable.Find("3"), fishGuidebook.SizeGrade3, FindFishGrade(fishRef.ID, 3).CrystalReward, fishGuidebook.RewardGrade3);

        // The record shows the largest of the three grade sizes divided by 1000; for sizes 0, 2500
        // and 0, GetWeight gets 2.5.
        page.Find("Active/Record/Value").GetComponent<UILabel>().text = StringUtil.GetWeight(Mathf.Max(fishGuidebook.SizeGrade1, Mathf.Max(fishGuidebook.SizeGrade2, fishGuidebook.SizeGrade3)) / 1000f);
        // Stars follow the highest grade with a nonzero size: grade 3 lights three stars, grade 2
        // lights two, and otherwise one is lit.
        if (fishGuidebook.SizeGrade3 != 0)
        {
          page.Find("Active/Record/Star/1").gameObject.SetActive(true);
          page.Find("Active/Record/Star/2").gameObject.SetActive(true);
          page.Find("Active/Record/Star/3").gameObject.SetActive(true);
        }
        else if (fishGuidebook.SizeGrade2 != 0)
        {
          page.Find("Active/Record/Star/1").gameObject.SetActive(true);
          page.Find("Active/Record/Star/2").gameObject.SetActive(true);
          page.Find("Active/Record/Star/3").gameObject.SetActive(false);
        }
        else
        {
          page.Find("Active/Record/Star/1").gameObject.SetActive(true);
          page.Find("Active/Record/Star/2").gameObject.SetActive(false);
          page.Find("Active/Record/Star/3").gameObject.SetActive(false);
        }
        
        QuavaRix.Blueprint.FishGrade grade1 = FindFishGrade(fishRef.ID, 1);
        // CoinPerTime times 60 is shown against the hour string with one decimal, so 0.5 reads
        // 30.0, and a missing grade shows 0.0; Value1 uses grade 1 and Value2 uses grade 3.
        page.Find("Active/Fee/Value1").GetComponent<UILabel>().text = string.Format("{0:0.0} / {1}", grade1 == null ? 0f : grade1.CoinPerTime * 60f, StringUtil.GetUIString("Time_Hour"));
        QuavaRix.Blueprint.FishGrade grade3 = FindFishGrade(fishRef.ID, 3);
        page.Find("Active/Fee/Value2").GetComponent<UILabel>().text = string.Format("{0:0.0} / {1}", grade3 == null ? 0f : grade3.CoinPerTime * 60f, StringUtil.GetUIString("Time_Hour"));
      }
    }

    // Back page.
    else
    {
      backRef = fishRef.ID;

      Transform page = pageSide.Find("Content");
      if (fishGuidebook == null)
      {
        page.Find("Active").gameObject.SetActive(false);
        page.Find("Inactive").gameObject.SetActive(true);
        page.Find("Name").GetComponent<UILabel>().text = fishRef.L10N().ExtName;
      }
      else
      {
        page.Find("Inactive").gameObject.SetActive(false);
        page.Find("Active").gameObject.SetActive(true);
        page.Find("Name").GetComponent<UILabel>().text = fishRef.L10N().ExtName;
        page.Find("Active/Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetFishIconTexture(fishRef.Name);

        page.Find("Active/Rarity/Value").GetComponent<UILabel>().text = StringUtil.GetUIString("FGB_Rarity" + fishRef.FishRarity);
        page.Find("Active/Habitat/Value").GetComponent<UILabel>().text = StringUtil.GetUIString("FGB_Habitat" + fishRef.Habitat);
      }

      Transform finger = page.Find("Float");
      if (fishRef == null)
      {
        finger.gameObject.SetActive(false);
      }
      else
      {
        finger.gameObject.SetActive(true);

        Transform grid = finger.Find("Child");
        UpdateFloatSlot(grid, 1, fishRef.FishingFloatIcon1);
        UpdateFloatSlot(grid, 2, fishRef.FishingFloatIcon2);
        UpdateFloatSlot(grid, 3, fishRef.FishingFloatIcon3);

        grid.GetComponent<UIGrid>().repositionNow = true;
      }
    }
  }

  private QuavaRix.Blueprint.FishGrade FindFishGrade(int refId, short grade)
  {
    MetaDataManager bpStorage = BlueprintStorage.Instance;
    foreach (var element in bpStorage.Tables.FishGrade.Records)
    {
      if (element.Value.FishID == refId && element.Value.Grade == grade)
      {
        return element.Value;
      }
    }
    return null;
  }

  private void UpdateRewardSlot(Transform slot, float fishSize, int rewardQty, bool rewardDone)
  {
    // Get on/off game object;

    Transform on;
    Transform off;

    // A grade with no catch and no collected reward swaps the roles, so the Off child is shown and
    // receives the quantity. With a catch, On shows either the check mark (collected) or the
    // value, icon and present (still to collect).
    if (fishSize == 0.0f && !rewardDone)
    {
      on = slot.Find("Off");
      off = slot.Find("On");
    }
    else
    {
      on = slot.Find("On");
      off = slot.Find("Off");
      on.Find("Qty/Check").gameObject.SetActive(rewardDone);
      on.Find("Qty/Value").gameObject.SetActive(!rewardDone);
      on.Find("Qty/Icon").gameObject.SetActive(!rewardDone);
      on.Find("Qty/Present").gameObject.SetActive(!rewardDone);
    }

    on.gameObject.SetActive(true);
    off.gameObject.SetActive(false);

    // Update reward qty.
    if (!rewardDone)
    {
      on.Find("Qty/Value").GetComponent<UILabel>().text = rewardQty.ToString();
    }
  }

  /// <summary>
  /// Looks for the first FishingFloat record whose Grade equals the icon value and shows that
  /// record's key as the item, drawing slot 1 at 1.4 scale; with no match the slot stays as it was.
  /// </summary>
  private void UpdateFloatSlot(Transform grid, int index, int fishingFloatIcon)
  {
    Transform slot = grid.Find(index.ToString());
    
    MetaDataManager bpStorage = BlueprintStorage.Instance;
    foreach (var element in bpStorage.Tables.FishingFloat.Records)
    {
      if (element.Value.Grade == fishingFloatIcon)
      {
        slot.Find("Icon").GetComponent<TItemView>().SetItem(0, 0, 0, new QuavaRix.RewardItem { ItemRef = element.Key }, null, null, null, null);
        slot.transform.localScale = index == 1 ? new Vector3(1.4f, 1.4f, 1f) : new Vector3(1f, 1f, 1f);
        break;
      }
    }
  }

  public void OnClickFrontCollectReward(GameObject slot)
  {
    if (!ManagerBase<DataManager>.Instance.IsInMyTown())
    {
      return;
    }

    // The reward slot's name is parsed as the size grade, so the grid children must be named with
    // numbers such as 1, 2 and 3.
    short sizeGrade = short.Parse(slot.name);
    // A request is sent only while the On child shows a quantity, that is, for a caught but
    // uncollected grade; either way the slot then switches to Off.
    if (slot.transform.Find("On/Qty/Value").gameObject.activeInHierarchy)
    { 
      NetworkHelper.SendFishGuideBookRewardCollect(frontData.fishRef.ID, sizeGrade, GUIUtil.UIWorldToUIScreenPoint(slot.transform.position));
    }

    slot.transform.Find("Off").gameObject.SetActive(true);
    slot.transform.Find("On").gameObject.SetActive(false);
  }
}
