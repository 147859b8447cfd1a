/*
 * Keeps a gacha object in the player's own town in step with the avatar's tickets and level. Each
 * frame in the outdoor view, it checks whether the next pick is affordable and toggles both the
 * nest bird and a locator widget. The world events for town configuration and level-up place or
 * remove a 3D lock icon above the object. Once the lock is cleared, a gacha renewal may be
 * requested.
 */
using UnityEngine;

[RequireComponent(typeof(TraitTouchable))]
public class Gacha : MonoBehaviour, EventListener
{
    private CueBirdNest birdNest;

    private GameObject levLock;
    private bool isShowActionMark = false;

    void Awake()
    {
        // Outside the town scene the component disables itself, so Update does not run and Start,
        // which registers the event listener, is not called.
        if (!GameManager.IsTownScene())
            this.enabled = false;
    }

    // Use this for initialization
    void Start()
    {
        Identity id = GOHelper.GetComponent<Identity>(gameObject);
        id.instanceID.idType = IdentifierType.Gacha;

        birdNest = GetComponent<CueBirdNest>();

        ManagerBase<WorldEventManager>.Instance.AddEventListener(this);
    }

    void OnDestroy()
    {
        ManagerBase<WorldEventManager>.Instance.RemoveEventListener(this);

        DestroyLevelLock();
    }

    void OnEnable()
    {
        if (levLock != null)
            levLock.gameObject.SetActive(true);
    }

    void OnDisable()
    {
        if (levLock != null)
            levLock.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (!GameManager.IsTownActive())
            return;

        if (GameManager.CurrentScene != SceneType.Outdoor)
            return;

        bool canShowBird = false;

        if (ManagerBase<DataManager>.Instance.IsInMyTown())
        {
            MyAvatarData data = ManagerBase<DataManager>.Instance.GetMyAvatar();

            if (data.Gacha != null)
            {
                // The cost row cycles with the pick count through keys 1 to 4, e.g. PickCount 5
                // gives 5 % 4 + 1 = 2.
                var gachaCost = BlueprintStorage.Instance.Tables.GachaCost[data.Gacha.PickCount % 4 + 1];
                int ticketCount = data.Ticket.FindItemByRefType(QuavaRix.Blueprint.TicketType.Gacha, null);

                // A cost of zero tickets never shows the bird, even though such a pick would be
                // affordable.
                canShowBird = (gachaCost.TicketCount > 0 && ticketCount >= gachaCost.TicketCount);
            }
        }

        UpdateBird(canShowBird);
        // The locator arrow points to the gacha whenever the bird shows that a pick is affordable.
        UpdateActionMark(canShowBird);
    }

    void DestroyLevelLock()
    {
        if (levLock != null)
        {
            Destroy(levLock);
            levLock = null;
        }
    }

    void UpdateLevelLock()
    {
        if (!GameManager.IsTownActive())
            return;

        if (!ManagerBase<DataManager>.Instance.IsInMyTown())
        {
            DestroyLevelLock();
            return;
        }

        if (ManagerBase<DataManager>.Instance.GetMyAvatar().Level < BlueprintStorage.Instance.GetActionPermitLevel(QuavaRix.Blueprint.PermitActionType.Gacha))
        {
            // The lock icon is spawned only once and then reused on later level checks.
            if (levLock == null)
                levLock = ResourceHelper.SpawnPrefab(E_BUNDLE_TYPE.FX, "ICON_3D_LockA01_Big01", GameManager.Scene.FXGroup.transform);

            levLock.transform.position = transform.position + new Vector3(0f, 3.5f, 0f);
            // The lock mirrors this object's own active state, and OnEnable and OnDisable keep it
            // in step afterwards.
            levLock.gameObject.SetActive(gameObject.activeSelf);
        }
        else
        {
            DestroyLevelLock();

            //가챠열린거 뽑기
            QuavaRix.Gacha gacha = ManagerBase<DataManager>.Instance.GetMyAvatar().Gacha;
            // A renewal is requested when there is no gacha, when PickCount has reached 4, or when
            // ExpireAt is earlier than the network clock.
            if (gacha == null || gacha.PickCount >= 4 || gacha.ExpireAt < ManagerBase<NetworkManager>.Instance.Now)
                NetworkHelper.SendGachaRenew();
        }
    }

    public bool OnMessage(EventBase msg)
    {
        if (msg is WorldEvent)
        {
            E_WORLD_EVENT worldEventType = (E_WORLD_EVENT)msg.MsgType;
            if (worldEventType == E_WORLD_EVENT.TOWN_CONFIGURED
                || worldEventType == E_WORLD_EVENT.PLAYER_LEVEL_UP)
            {
                UpdateLevelLock();
            }
        }

        return false;
    }

    void UpdateBird(bool show)
    {
        // Acting only on a change keeps the bird from being spawned or removed again every frame.
        if (birdNest.HasBird() == show)
            return;

        if (show)
            birdNest.AppearBird(GOHelper.FindChild(gameObject, "NestSocket", false).transform);
        else
            birdNest.DisappearBird();
    }

    void UpdateActionMark(bool show)
    {
        // The cached flag means the widget is shown or hidden only when the state changes, not
        // each frame.
        if (isShowActionMark == show)
            return;

        isShowActionMark = show;

        WidgetHolder widgetHolder = GOHelper.GetComponent<WidgetHolder>(gameObject);
        if (show)
        {
            GachaLocatorWidget widget = widgetHolder.Show("Gacha Locator Widget") as GachaLocatorWidget;
            widget.attachTo = this.transform;
        }
        else
        {
            widgetHolder.Hide("Gacha Locator Widget");
        }
    }
}
