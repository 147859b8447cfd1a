/*
 * Owns every AnimalController, keyed by instance ID, plus the single AnimalGroupController that
 * queues animals and spawns them. CreateAnimalGroupController must run before Update or
 * AddDelayObject, because both use the group controller without a null check. UnloadTown drops the
 * group controller again and releases and forgets every controller. On a player level-up world
 * event, each controller is told to level up. Lookups go by instance ID or by reference ID, or
 * return any one controller.
 */
using System.Collections.Generic;
using QuavaRix.Blueprint;

public class AnimalManager : ManagerBase<AnimalManager>, EventListener, IUpdatable
{
    private AnimalGroupController animalGroupController;
    private Dictionary<InstanceID, AnimalController> ctrls = new Dictionary<InstanceID, AnimalController> ();

    public AnimalManager ()
    {
    }

    public override void Awake()
    {
        ManagerBase<WorldEventManager>.Instance.AddEventListener(this);
    }

    public override void UnloadTown()
    {
        ClearAll();
    }

    public void Update()
    {
        this.animalGroupController.Update();
    }

    public AnimalController CreateController (AnimalData animalData)
    {
        AnimalController animalController = new AnimalController (animalData);
        // Dictionary.Add throws on a duplicate key, so the same ID cannot be created twice without
        // a DestroyController call in between.
        ctrls.Add (animalController.ID, animalController);
        return animalController;
    }

    public void CreateAnimalGroupController ()
    {
        this.animalGroupController = new AnimalGroupController ();
        this.animalGroupController.InitializeSlots ();
    }

    public void DestroyController (InstanceID instanceID)
    {
        // The ID is dropped from the spawn queue first, so an animal destroyed before its delayed
        // creation is never spawned.
        this.animalGroupController.Remove (instanceID);

        AnimalController animal = FindController (instanceID);
        if (animal != null)
        {
            animal.Release ();
            ctrls.Remove (instanceID);
        }
    }

    private void ClearAll ()
    {
        this.animalGroupController = null;

        // Release is called on each controller before the map is cleared. Nothing is removed
        // during the loop, so the enumeration stays valid.
        foreach (KeyValuePair<InstanceID, AnimalController> pair in ctrls)
        {
            pair.Value.Release ();
        }

        ctrls.Clear ();
    }

    public AnimalController FindController (InstanceID instanceID)
    {
        AnimalController animalCtrl = null;
        if (ctrls.TryGetValue (instanceID, out animalCtrl))
        {
            return animalCtrl;
        }

        return null;
    }

    /// <summary>
    /// Returns whichever controller the dictionary enumerates first, or null when there are none.
    /// Dictionary does not define that order.
    /// </summary>
    public AnimalController GetAnimalController()
    {
        foreach (KeyValuePair<InstanceID, AnimalController> pair in ctrls)
        {
            return pair.Value;
        }

        return null;
    }

    /// <summary>
    /// Linear scan over controllers whose key has the Animal identifier type, comparing the
    /// reference ID in their data. The first match wins, and null is returned when none matches.
    /// </summary>
    public UnityEngine.GameObject FindAnimalObject (int animalRef)
    {
        foreach (KeyValuePair<InstanceID, AnimalController> pair in ctrls)
        {
            if (pair.Key.idType == IdentifierType.Animal && pair.Value.GetData().AnimalRef.ID == animalRef)
            {
                return pair.Value.AnimalObject;
            }
        }

        return null;
    }

    public AnimalGroupController GetAnimalGroupController()
    {
        return this.animalGroupController;
    }

    /// <summary>
    /// Returns false for every message, whichever branch runs.
    /// </summary>
    public bool OnMessage(EventBase msg)
    {
        if (msg is WorldEvent)
        {
            switch ((E_WORLD_EVENT) msg.MsgType)
            {
                case E_WORLD_EVENT.PLAYER_LEVEL_UP:
                    OnLevelUp();
                    break;  
                case E_WORLD_EVENT.SCENE_PREPARING:
                    OutdoorSceneChangedEventArgs e = msg.GetParam(0) as OutdoorSceneChangedEventArgs; 
                    if (e != null && e.prevTownID == ManagerBase<DataManager>.Instance.GetTown().ID)
                    {
                    }
                    break; 
            }
        }
        return false;
    }

    private void OnLevelUp()
    {
        foreach (KeyValuePair<InstanceID, AnimalController> pair in ctrls)
        {
            pair.Value.OnLevelUp();
        }
    }

    public void AddDelayObject(InstanceID instance, AnimalData data)
    {
        animalGroupController.Add(instance, data);
    }
}
