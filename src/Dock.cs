/*
 * Handles the raft dock. In the own town it shows a lock icon while the resident's level is below
 * the Dock slot building's level limit, and it refreshes that on TOWN_CONFIGURED and
 * PLAYER_LEVEL_UP. Each frame in an active outdoor town, Update shows the raft locator widget when
 * a raft in play has an open box whose column's item need can be met from storage. UpdateDockState
 * only switches the broken and unbroken models; this class does not call it.
 */
using QuavaRix;
using UnityEngine;

public class Dock : MonoBehaviour, EventListener
{
    bool isShowLocator = false;

    public Transform broken;
    public Transform unbroken;

    private GameObject levLock;

    void Start()
    {
        ManagerBase<WorldEventManager>.Instance.AddEventListener (this);
    }

    void OnDestroy()
    {
        ManagerBase<WorldEventManager>.Instance.RemoveEventListener (this);
        DestroyLevelLock();
    }

    void OnEnable()
    {
        if (levLock != null) {
            levLock.gameObject.SetActive(true);
        }
    }

    void OnDisable()
    {
        if (levLock != null) {
            levLock.gameObject.SetActive(false);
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

    private void DestroyLevelLock()
    {
        if (levLock != null) {
            Destroy(levLock);
            levLock = null;
        }
    }

    public void UpdateLevelLock()
    {
        // In another town no lock is shown.
        if (!ManagerBase<DataManager>.Instance.IsInMyTown()) {
            DestroyLevelLock();
        }else {
            // Stays 0 when no Dock record exists, so no lock appears. Otherwise the first Dock
            // record's limit is used.
            int permitLevel = 0;
            foreach (var pair in BlueprintStorage.Instance.Tables.SlotBuilding.Records) {
                if (pair.Value.Type == QuavaRix.Blueprint.SlotBuildingType.Dock) {
                    permitLevel = pair.Value.LevLimit;
                    break;
                }
            }

            if (ManagerBase<DataManager>.Instance.GetResident().Level < permitLevel ) {
                if (levLock == null) {
                    levLock = ResourceHelper.SpawnPrefab( E_BUNDLE_TYPE.FX, "ICON_3D_LockA01_Big01", GameManager.Scene.FXGroup.transform );
                }
                levLock.transform.position = transform.position + new Vector3(0, 3.5f, 0);
                levLock.gameObject.SetActive(gameObject.activeSelf);
            }else {
                DestroyLevelLock();
            }
        }
    }

    public void UpdateDockState(bool dockIsBroken)
    {
        broken.gameObject.SetActive(dockIsBroken);
        unbroken.gameObject.SetActive(!dockIsBroken);
    }

    void CheckActionMark()
    {
        if (GameManager.CurrentScene != SceneType.Outdoor) {
            return;
        }

        RaftData data = ManagerBase<DataManager>.Instance.GetRaft();
        // With no raft, or a raft not in play, it returns before UpdateActionMark, so the widget
        // keeps its last state.
        if (data == null)
        {
            return;
        }

        if (data.State != RaftState.Playing)
        {
            return;
        }

        bool show = false;
        if (ManagerBase<DataManager>.Instance.IsInMyTown())
        {
            for (int i=0; i<data.Boxes.Count; ++i)
            {
                if (data.Boxes[i].BoxState == RaftBoxState.Closed)
                    continue;

                // A box's column is the last decimal digit of its number; BoxNo 23 reads column 3.
                int colNo = data.Boxes[i].BoxNo % 10;
                RaftColumn col = data.Columns.Find(delegate(RaftColumn obj) {
                    return obj.ColumnNo == colNo;
                });

                // As for boats, the seed storage is checked only when the stuff count is zero.
                int count = ManagerBase<DataManager>.Instance.GetMyAvatar().StuffStorage.FindItemByRefID(col.ItemRef);
                if (count <= 0)
                {
                    count = ManagerBase<DataManager>.Instance.GetMyAvatar().SeedStorage.FindItemByRefID(col.ItemRef);
                }
                if (col.ItemCount <= count)
                {
                    show = true;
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
            var widget = holder.Show("Raft Locator Widget") as RaftLocatorWidget;
            widget.attachTo = this.transform;
        }
        else
        {
            holder.Hide("Raft Locator Widget");
        }
    }

    public bool OnMessage(EventBase msg)
    {
        if (msg is WorldEvent) {
            E_WORLD_EVENT evType = (E_WORLD_EVENT)msg.MsgType;
            switch  (evType) {
                case E_WORLD_EVENT.TOWN_CONFIGURED: {
                    UpdateLevelLock();
                    break;
                }
                case E_WORLD_EVENT.PLAYER_LEVEL_UP: {
                    UpdateLevelLock();
                    break;
                }
            }
        }
        return false;
    }
}
