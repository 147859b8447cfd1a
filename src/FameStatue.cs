/*
 * Keeps the statue model under this object in step with the resident's fame record, falling back
 * to a default statue. Outside town scenes the component disables itself. TOWN_CONFIGURED rebuilds
 * the statue without an effect, and UpdateStatue(true) also plays a short place effect.
 */
using QuavaRix;
using QuavaRix.Blueprint;
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(TraitTouchable))]
public class FameStatue : PhysicalObject, EventListener
{
    private GameObject statueObj;
    private const string defaultStatue = "HonorStatueA00";
    private const int defaultStatueBundle = 10;

    protected override void Awake()
    {
        base.Awake();

        if (!GameManager.IsTownScene())
        {
            // Disabled in Awake, Unity skips Start until re-enabled, so the event listener isn't
            // registered outside town scenes.
            enabled = false;
        }

        GOHelper.GetComponent<Identity>(gameObject).instanceID.idType = IdentifierType.FameStatue;
    }

    void Start()
    {
        isOutdoor = true;
        ManagerBase<WorldEventManager>.Instance.AddEventListener(this);
    }

    void OnDestroy()
    {
        ManagerBase<WorldEventManager>.Instance.RemoveEventListener(this);
    }

    public bool OnMessage(EventBase msg)
    {
        if (msg is WorldEvent) {
            E_WORLD_EVENT evType = (E_WORLD_EVENT)msg.MsgType;
            switch (evType) {
                case E_WORLD_EVENT.TOWN_CONFIGURED: {
                        UpdateStatue(false);
                        break;
                    }
            }
        }
        return false;
    }
    
    public void UpdateStatue(bool playEffect)
    {
        if (!GameManager.IsTownActive()) {
            return;
        }
        // The current statue is taken as the first child, so each rebuild removes the previous
        // model before creating a new one.
        statueObj = (transform.childCount > 0) ? transform.GetChild(0).gameObject : null;
        DestroyStatue();
        QuavaRix.Blueprint.Fame fame = BlueprintStorage.Instance.Tables.Fame[ManagerBase<DataManager>.Instance.GetResident().FameRef];
        // The default statue is used when there is no fame record or the town ID is -1; the place
        // effect plays only for a fame statue.
        if (fame == null || ManagerBase<DataManager>.Instance.GetTown().ID == -1) {
            statueObj = ResourceHelper.CreateFieldDeco(defaultStatueBundle, 0, defaultStatue, transform);
        }else {
            statueObj = ResourceHelper.CreateFieldDeco(fame.Bundle, 0, fame.Statue, transform);
            if (playEffect) {
               StartCoroutine(PlayPlaceEffect());
            }
        }
    }

    private IEnumerator PlayPlaceEffect()
    {
        // Spawned without a parent at the statue's position and destroyed after one second.
        var fx = ResourceHelper.SpawnPrefab( E_BUNDLE_TYPE.FX, "FX_Place", null );
        fx.transform.position = transform.position;

        yield return new WaitForSeconds(1f);

        Destroy(fx);
    }

    void DestroyStatue()
    {
        if (statueObj != null) {
            ResourceHelper.DestroyFieldDeco(0, statueObj);
        }
    }
}
