/*
 * Keeps two disjoint lists of animal slot IDs, free and taken, and a queue of animal records
 * waiting to be spawned. InitializeSlots fills the free list with the DataManager slots that the
 * resident's level allows. GetRandomSlotID moves a random free slot to the taken list, and a
 * successful kick on an animal moves that animal's slot back. Update, called each frame by
 * AnimalManager, acts every three seconds while the UI is in its normal state. It asks
 * AnimalManager to create controllers for queued records that are no longer NotYet, then drops
 * them from the queue.
 */
using System.Collections.Generic;

public class AnimalGroupController : ObjectController
{
    private const float UpdateInterval = 3f;

    private float updateDelta;

    /// <summary>
    /// A slot ID sits in at most one of these two lists. UpdateUsedSlot and UpdatePossibleSlot move
    /// it from one list to the other and skip any add that would duplicate it.
    /// </summary>
    private List<int> usedSlots = new List<int>();
    private List<int> possibleSlotIDs = new List<int>();
    private Dictionary<InstanceID, AnimalData> delayedAnimals = new Dictionary<InstanceID, AnimalData>();
    /// <summary>
    /// Scratch list of the IDs spawned during one Update pass. It is kept as a field and cleared
    /// after each pass.
    /// </summary>
    private List<InstanceID> delList = new List<InstanceID>();
    
    public AnimalGroupController ()
    {
    }
    
    public void InitializeSlots()
    {
        this.possibleSlotIDs.Clear();

        if (ManagerBase<DataManager>.Instance.AnimalSlots == null)
        {
            return;
        }

        foreach (var pair in ManagerBase<DataManager>.Instance.AnimalSlots)
        {
            // A slot whose levelLimit equals the resident's level is kept. For example, at level 5
            // a slot with limit 5 is added and one with limit 6 is skipped. usedSlots is left as
            // it is.
            if (pair.Value.levelLimit > ManagerBase<DataManager>.Instance.GetResident().Level)
            {
                continue;
            }

            this.possibleSlotIDs.Add(pair.Key);
        }
    }

    /// <summary>
    /// Needs at least one free slot: with an empty list, Random.Range(0, 0) yields 0 and the index
    /// lookup throws. Example: with free [2, 5, 7], index 1 returns 5 and leaves free [2, 7] and
    /// taken [5].
    /// </summary>
    public int GetRandomSlotID()
    {
        var randomIndex = UnityEngine.Random.Range(0, possibleSlotIDs.Count);
        var slotID = possibleSlotIDs[randomIndex];
        UpdateUsedSlot(slotID);
        return slotID;
    }

    public void KickSuccess (InstanceID animalID)
    {
        foreach (var animal in ManagerBase<DataManager>.Instance.Animals)
        {
            AnimalController animalController = ManagerBase<AnimalManager>.Instance.FindController (animal.Value.InstanceID);
            
            if (animalController == null)
            {
                continue;
            }

            // Only the matching animal's controller is told. Its slot then goes back to the free
            // list; for example, taken [5] and free [2, 7] become taken [] and free [2, 7, 5].
            if (animal.Value.InstanceID == animalID)
            {
                animalController.KickSuccess ();   
                UpdatePossibleSlot(animalController.GetData().SlotID);
            }
        }
    }

    private void UpdatePossibleSlot (int slotID)
    {
        if (this.usedSlots.Contains (slotID))
        {
            this.usedSlots.Remove (slotID);
        }
        if (!this.possibleSlotIDs.Contains (slotID))
        {
            this.possibleSlotIDs.Add (slotID);
        }
    }

    private void UpdateUsedSlot (int slotID)
    {
        if (this.possibleSlotIDs.Contains (slotID))
        {
            this.possibleSlotIDs.Remove (slotID);
        }
        if (!this.usedSlots.Contains (slotID))
        {
            this.usedSlots.Add (slotID);
        }
    }

    public void Clear ()
    {
        this.delList.Clear();
        this.delayedAnimals.Clear ();
    }

    public void Add (InstanceID instanceId, AnimalData data)
    {
        // Uses indexer assignment, so adding an ID that is already queued replaces its record
        // instead of throwing.
        this.delayedAnimals[instanceId] = data;
    }

    public void Remove (InstanceID instanceId)
    {
        this.delayedAnimals.Remove (instanceId);
    }
    
    public void Update()
    {
        this.updateDelta += RealTime.deltaTime;

        if (this.updateDelta < UpdateInterval)
        {
            return;
        }
        // Returning here leaves updateDelta above the interval. The queue is then processed on the
        // first frame the UI is back to Normal, not after another three seconds.
        if (ManagerBase<UIManager>.Instance.GetCurrentState() != UIState.Normal)
        {
            return;
        }

        foreach (var data in this.delayedAnimals.Values)
        {
            // Animals not yet due stay queued and are checked again at each interval.
            if (data.State == AnimalData.AnimalState.NotYet)
            {
                continue;
            }      
            
            ManagerBase<AnimalManager>.Instance.CreateController(data);
            this.delList.Add(data.InstanceID);
        }        
        
        // Removal happens after the foreach because changing a Dictionary while it is being
        // enumerated makes the enumerator throw.
        for (int c = 0; c < this.delList.Count; c++)
        {
            this.delayedAnimals.Remove(this.delList[c]);
        }
        
        this.delList.Clear();
        
        // The timer resets to zero rather than subtracting the interval, so after a 3.4 second gap
        // the next wait still starts from 0.
        this.updateDelta = 0.0f;
    }
}
