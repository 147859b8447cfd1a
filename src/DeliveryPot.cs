/*
 * Manages the pot that hosts the delivery dragons. Below the BoatOrder permit level it shows the
 * broken model and a 3D lock icon; at or above that level it shows the unbroken model. World
 * events add DeliveryPotDirtyReason flags, and CleanDirtyState applies them only outdoors: it
 * refreshes the lock, passes the flags to DeliveryPotUnbroken, then clears them. Each frame in an
 * active outdoor town, Update scans the boats to show or hide a locator widget. In the player's
 * own town with enough level, it asks the server for a first boat when the player has none.
 */
using System;
using System.Collections.Generic;
using QuavaRix;
using UnityEngine;

public class DeliveryPot : MonoBehaviour, EventListener
{
    public Transform broken;
    public Transform unbroken;

    /// <summary>
    /// True while an add-boat request is waiting for its reply.
    /// </summary>
    private bool lockedAdd;

    /// <summary>
    /// Bit flags combined with |=. They stay pending until CleanDirtyState runs outdoors, so
    /// reasons raised indoors are applied together later.
    /// </summary>
    private DeliveryPotDirtyReason dirtyReason;

    /// <summary>
    /// Spawned under the scene's FX group rather than the pot, so the pot's enable, disable and
    /// destroy handlers mirror it by hand.
    /// </summary>
    private GameObject levLock;

    void Start()
    {
        ManagerBase<WorldEventManager>.Instance.AddEventListener (this);
        GOHelper.GetComponent<Identity>(gameObject).instanceID = new InstanceID( IdentifierType.DeliveryPot, 0 );
    }

    void OnDestroy()
    {
        ManagerBase<WorldEventManager>.Instance.RemoveEventListener (this);
        DestroyLevelLock();
    }

    void OnEnable()
    {
        if (levLock != null) {
            levLock.SetActive(true);
        }
        // Re-enabling the pot retries any reasons left pending while it was inactive or indoors.
        CleanDirtyState();
    }

    void OnDisable()
    {
        if (levLock != null) {
            levLock.SetActive(false);
        }
    }

    void Update()
    {
        if (!GameManager.IsTownActive())
        {
            return;
        }

        if (GameManager.CurrentScene != SceneType.Outdoor)
        {
            return;
        }

        CheckActionMark();
    }

    /// <summary>
    /// Sets show on the first boat that needs attention. In the own town, a boat qualifies when it
    /// is SupplyDone with RewardAt passed, or, if not SupplyDone, when any non-closed box can be
    /// filled from storage. In another town, a non-closed box qualifies when it needs help and has
    /// no helper.
    /// </summary>
    void CheckActionMark()
    {
        Dictionary<int, BoatData> boats = ManagerBase<DataManager>.Instance.GetBoatList();
        bool show = false;
        if (boats != null) {
            foreach (var item in boats)
            {
                BoatData boat = item.Value;
                
                if (boat.BoatState == BoatState.SupplyDone && ManagerBase<DataManager>.Instance.IsInMyTown())
                {
                    DateTime now = NetworkManager.Instance.Now;
                    if (boat.RewardAt <= now)
                    {
                        show = true;
                        break;
                    }
                }
                else
                {
                    if ((null != boat.BoxList))
                    {
                        for (int i=0; i<boat.BoxList.Count; ++i)
                        {
                            if (boat.BoxList[i].BoxState == BoatBoxState.Closed)
                                continue;

                            if (!ManagerBase<DataManager>.Instance.IsInMyTown()
                                && boat.BoxList[i].HelpState == BoatBoxHelpState.NeedHelp
                                && boat.BoxList[i].HelperId == 0)
                            {
                                show = true;
                                break;            
                            }

                            if (ManagerBase<DataManager>.Instance.IsInMyTown())
                            {
                                // The seed storage is consulted only when the stuff count is zero;
                                // the two counts are not added. For example, stuff 0 and seed 5
                                // against a need of 3 shows the mark.
                                int count = ManagerBase<DataManager>.Instance.GetMyAvatar().StuffStorage.FindItemByRefID(boat.BoxList[i].ItemRef);
                                if (count <= 0)
                                {
                                    count = ManagerBase<DataManager>.Instance.GetMyAvatar().SeedStorage.FindItemByRefID(boat.BoxList[i].ItemRef);
                                }
                                if (boat.BoxList[i].ItemCount <= count)
                                {
                                    show = true;
                                    break;
                                }
                                else
                                {
                                    show = false;
                                }
                            }
                        }

                    }
                }
                // Carries the inner break out to the outer loop.
                if (show)
                {
                    break;
                }
            }
        }

        UpdateActionMark(show);
    }

    void UpdateActionMark(bool show)
    {
        var holder = GOHelper.GetComponent<WidgetHolder>(gameObject);
        if (show)
        {
            // The widget is reattached to the pot on every frame the mark is shown.
            var widget = holder.Show("DragonBoat Locator Widget") as DragonBoatLocatorWidget;
            widget.attachTo = this.transform;
        }
        else
        {
            holder.Hide("DragonBoat Locator Widget");
        }
    }

    private void DestroyLevelLock()
    {
        if (levLock != null) {
            Destroy(levLock);
            levLock = null;
        }
    }

    public void UpdateLevelLock()
    {
        // A TownRefID of -1 gets no lock, the unbroken model, and no first-boat request.
        if (ManagerBase<DataManager>.Instance.GetTown().TownRefID == -1) {
            DestroyLevelLock();
            UpdateState(false);
        }else {
            int permitLevel = BlueprintStorage.Instance.GetActionPermitLevel(QuavaRix.Blueprint.PermitActionType.BoatOrder);
            if (ManagerBase<DataManager>.Instance.GetResident().Level < permitLevel ) {
                if (levLock == null) {
                    levLock = ResourceHelper.SpawnPrefab( E_BUNDLE_TYPE.FX, "ICON_3D_LockA01_Big01", GameManager.Scene.FXGroup.transform );
                }
                // The lock floats 3.5 units above the pot and follows the pot's own active flag.
                levLock.transform.position = transform.position + new Vector3(0, 3.5f, 0);
                levLock.gameObject.SetActive(gameObject.activeSelf);
                UpdateState(true);
            }else {
                DestroyLevelLock();
                UpdateState(false);
                if (ManagerBase<DataManager>.Instance.IsInMyTown())
                    TryToAddFirstBoat();
            }
        }
    }

    public void UpdateState(bool potIsBroken)
    {
        broken.gameObject.SetActive(potIsBroken);
        unbroken.gameObject.SetActive(!potIsBroken);
    }
    
    /// <summary>
    /// TOWN_UNLOADED drops pending reasons. A level-up, or a scene change into an outdoor town
    /// scene, adds its flag and tries to apply it. The event is never consumed.
    /// </summary>
    public bool OnMessage(EventBase msg)
    {
        if (msg is WorldEvent) {
            E_WORLD_EVENT evType = (E_WORLD_EVENT)msg.MsgType;
            switch  (evType) {
                case E_WORLD_EVENT.TOWN_UNLOADED: {
                    dirtyReason = DeliveryPotDirtyReason.None;
                    break;
                }
                case E_WORLD_EVENT.PLAYER_LEVEL_UP: {
                    dirtyReason |= DeliveryPotDirtyReason.LevelUp;
                    CleanDirtyState();
                    break;
                }
                case E_WORLD_EVENT.SCENE_CHANGED: {
                    if (GameManager.IsTownScene() && ManagerBase<DataManager>.Instance.IsOutdoor()) {
                        dirtyReason |= DeliveryPotDirtyReason.SceneChanged;
                        CleanDirtyState();
                    }
                } break;
            }
        }
        return false;
    }

    private void CleanDirtyState()
    {
        // Does nothing when no reason is pending. Indoors, it returns with the flags kept.
        if (dirtyReason != DeliveryPotDirtyReason.None) {
            if (!ManagerBase<DataManager>.Instance.IsOutdoor()) {
                return;
            }

            UpdateLevelLock();

            // DeliveryPotUnbroken is updated only while the unbroken model is shown, meaning the
            // level is high enough. The flags are cleared either way.
            if (unbroken.gameObject.activeSelf) {
                var unbrokenComponent = unbroken.GetComponentInChildren<DeliveryPotUnbroken>(true);
                    unbrokenComponent.UpdateState( ManagerBase<DataManager>.Instance.GetMyAvatar(), dirtyReason );
            }

            dirtyReason = DeliveryPotDirtyReason.None;
        }
    }

    /// <summary>
    /// Asks the server for the first boat whose level fits the resident, and only when the player
    /// has no boats. lockedAdd blocks resending until the reply callback clears it, after the
    /// reply's boat is shown on the pot.
    /// </summary>
    private void TryToAddFirstBoat()
    {
        // Requires an active town.
        if (!GameManager.IsTownActive()) {
            return;
        }

        if (lockedAdd) {
            return;
        }

        var boatList = ManagerBase<DataManager>.Instance.GetBoatList();
        // Requests a boat only when the list is empty, using the first qualifying record in the
        // table's enumeration order.
        if (boatList.Count <= 0) {
            foreach (var item in BlueprintStorage.Instance.Tables.Boat.Records) {
                var boatRecord = item.Value;
                if (boatRecord.Lv <= ManagerBase<DataManager>.Instance.GetResident().Level ) {
                    lockedAdd = true;
                    NetworkHelper.SendAddBoat(boatRecord.ID, GOAction.New(gameObject).OnLive(() => {
                        SetDragonAdded();
                        lockedAdd = false;
                    }));
                    break;
                }
            }
        }
    }

    public void SetDragonAdded()
    {
        dirtyReason |= DeliveryPotDirtyReason.DragonAdd;
        CleanDirtyState();
    }

    public void SetDragonLeave(int boatRefID)
    {
        dirtyReason |= DeliveryPotDirtyReason.DragonLeave;
        CleanDirtyState();
    }

    public void SetDragonCall(int boatRefID)
    {
        dirtyReason |= DeliveryPotDirtyReason.DragonCall;
        CleanDirtyState();
    }
}
