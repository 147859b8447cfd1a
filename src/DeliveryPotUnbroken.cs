/*
 * Shows one paper and one dragon per boat blueprint record, at index record key minus one.
 * DeliveryPot calls UpdateState with its dirty reasons; that refreshes every paper and picks a
 * DeliveryDragon sequence for each dragon. Between those calls, Update compares the storage
 * ChangedAt stamps and, when stuff or seed storage has changed, refreshes only the papers. That
 * keeps each paper's animation in step with whether the player can fill that boat's orders.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using QuavaRix;

public class DeliveryPotUnbroken : MonoBehaviour
{
    public List<Transform> papers;
    public List<Transform> dragons;

    /// <summary>
    /// Stays null until the first UpdateState; until then Update returns at once.
    /// </summary>
    private MyAvatarData avatarData;
    
    /// <summary>
    /// Snapshots of storage ChangedAt values, compared each frame to detect a change.
    /// </summary>
    private DateTime lastStuffChangedAt;
    private DateTime lastSeedChangedAt;

    void Awake()
    {
        HideProp();
    }
    
    void OnDisable()
    {
        HideProp();
    }

    private void HideProp()
    {
        papers.ForEach(a => { a.gameObject.SetActive(false); });
        dragons.ForEach(a => { a.gameObject.SetActive(false); });
    }

    private void SaveStorageTimestamp()
    {
        if (avatarData != null)
        {
            lastStuffChangedAt = avatarData.StuffStorage.ChangedAt;
            lastSeedChangedAt = avatarData.SeedStorage.ChangedAt;
        }
    }

	void Update ()
    {
        if (avatarData == null)
        {
            return;
        }

        if (!GameManager.IsTownActive())
        {
            return;
        }

        if (GameManager.CurrentScene != SceneType.Outdoor)
        {
            return;
        }

        if (!ManagerBase<DataManager>.Instance.IsInMyTown())
        {
            return;
        }

        if (avatarData.StuffStorage.ChangedAt != lastStuffChangedAt || avatarData.SeedStorage.ChangedAt != lastSeedChangedAt)
        {
            foreach (var boat in BlueprintStorage.Instance.Tables.Boat.Records)
            {
                // Record key 1 maps to index 0, so keys must stay within the papers and dragons
                // list counts.
                int ix   = boat.Key-1;
                var data = ManagerBase<DataManager>.Instance.GetBoatData(boat.Value.ID);

                UpdatePaper(ix, data);
            }

            SaveStorageTimestamp();
        }
	}
    
    private void UpdatePaper(int index, BoatData data)
    {
        // Without boat data the paper is hidden. In the own town it animates when the boat is
        // SupplyDone and every open box can be filled; a SupplyDone boat with no box list also
        // animates. In another town with a real ID, it animates when some open box needs help, has
        // no helper, and can be filled.
        var trans = papers[index];
        if (data != null) {
            trans.gameObject.SetActive(true);
            // update paper effect
            var anim = trans.GetComponent<Animation>();
            bool enoughForSetting = false;
            if (ManagerBase<DataManager>.Instance.IsInMyTown())
            {
                if (data.BoatState == BoatState.SupplyDone)
                {
                    enoughForSetting = true;
                    if (null != data.BoxList)
                    {
                        foreach (var box in data.BoxList)
                        {
                            if (box.BoxState == BoatBoxState.Open &&
                                !DataHelper.IsEnoughOrder(avatarData.SeedStorage, avatarData.StuffStorage, box.ItemRef, (int)box.ItemCount))
                            {
                                enoughForSetting = false;
                                break;
                            }
                        }
                    }
                }
            }else if (ManagerBase<DataManager>.Instance.GetTown().ID != -1
                       && data.BoatState == BoatState.SupplyDone)
            {
                if (null != data.BoxList)
                {
                    foreach (var box in data.BoxList)
                    {
                        if (box.BoxState == BoatBoxState.Open 
                            && box.HelpState == BoatBoxHelpState.NeedHelp 
                            && box.HelperId == 0
                           && DataHelper.IsEnoughOrder(avatarData.SeedStorage, avatarData.StuffStorage, box.ItemRef, (int)box.ItemCount))
                        {
                            enoughForSetting = true;
                            break;
                        }
                    }
                }
            }

            if (enoughForSetting) {
                // Not restarted while already playing, so the frequent refreshes don't reset it.
                if (!anim.isPlaying)
                    anim.Play();
            }else {
                anim.Stop();
            }
        }else {
            trans.gameObject.SetActive(false);
        }
    }

    public void UpdateState(MyAvatarData avatarData, DeliveryPotDirtyReason dirtyReason)
    {
        this.avatarData = avatarData;
        foreach (var boat in BlueprintStorage.Instance.Tables.Boat.Records)
        {
            int ix   = boat.Key-1;
            var data = ManagerBase<DataManager>.Instance.GetBoatData(boat.Value.ID);

            UpdatePaper(ix, data);
            SaveStorageTimestamp();
            UpdateDragonState(ix, dirtyReason, data);
        }
    }

    /// <summary>
    /// Priority: a DragonCall flag, then a SupplyDone boat, re-run PlayDelivering. Otherwise only
    /// an inactive dragon reacts: a scene change shows it idle, while a level-up or dragon add
    /// flies later dragons in and shows the first one idle without a fade. With no boat data the
    /// dragon is hidden.
    /// </summary>
    private void UpdateDragonState(int index, DeliveryPotDirtyReason dirtyReason, BoatData data)
    {
        var trans = dragons[index];

        if (data != null) {
            if ((dirtyReason & DeliveryPotDirtyReason.DragonCall) != 0) {
                GOHelper.GetComponent<DeliveryDragon>(trans.gameObject).PlayDelivering(data);
                // Cleared after PlayDelivering has read it, so a skipped cooldown is acted on
                // once.
                data.CoolTimeSkipped = false;
            }else if (data.BoatState == BoatState.SupplyDone) {
                GOHelper.GetComponent<DeliveryDragon>(trans.gameObject).PlayDelivering(data);
                data.CoolTimeSkipped = false;
            }else if (!trans.gameObject.activeSelf) {
                if ((dirtyReason & DeliveryPotDirtyReason.SceneChanged) != 0) {
                    GOHelper.GetComponent<DeliveryDragon>(trans.gameObject).PlayIdle();
                }else if ((dirtyReason & (DeliveryPotDirtyReason.LevelUp | DeliveryPotDirtyReason.DragonAdd)) != 0) {
                    if (index > 0) {
                        GOHelper.GetComponent<DeliveryDragon>(trans.gameObject).PlayArrive();
                    }else {
                        GOHelper.GetComponent<DeliveryDragon>(trans.gameObject).PlayIdle(true);
                    }
                }
            }
        }else {
            GOHelper.GetComponent<DeliveryDragon>(trans.gameObject).Hide();
        }
    }
}
