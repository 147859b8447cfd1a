/*
 * Wraps one animal's data record and the scene object that shows it. The constructor stores the
 * record, spawns the object under the scene's animal group with the record's resource info, then
 * places it on its slot's grid cell with a raycast height and a random facing. The other methods
 * forward state changes, level-ups and physics resets to that object, mostly behind a null check.
 * Release deactivates and destroys the object, after which the guarded calls do nothing and the
 * getters report null or IDLE.
 */
using QuavaRix.Blueprint;
using UnityEngine;

public class AnimalController : ObjectController
{
    /// <summary>
    /// Scene component for this animal; null before LoadObject has run and after FreeObject.
    /// </summary>
    private AnimalObject animalObject;
    private AnimalData lData;
    /// <summary>
    /// Logic position record, built in the constructor as a 1 by 1 footprint at the data's grid
    /// position with a zero offset.
    /// </summary>
    private PosLogicData pData;

    public AnimalController (AnimalData data)
    {
        this.instanceID = data.InstanceID;
        this.pData = new PosLogicData (true, data.GridPos, Direction.Undefined);
        this.pData.SetSizeOffset (new QuavaRix.GrSize ()
        {
            Width = 1,
            Height = 1
        }, new QuavaRix.Vector2f ());
        this.lData = data;

        // lData is assigned first because LoadObject reads its AnimalRef and SlotID. LoadObject
        // runs before Place because UpdatePhysics only acts once animalObject exists.
        LoadObject ();
        Place ();
    }

    public GameObject AnimalObject
    {
        get
        {
            if (this.animalObject != null)
            {
                return this.animalObject.gameObject;
            }

            return null;
        }
    }

    public AnimalData GetData ()
    {
        return this.lData;
    }

    public void UpdateIdleStateForce ()
    {
        this.animalObject.EnqueueIdleState ();
    }

    public void Disappear()
    {
        this.animalObject.EnqueueChangeState(new AnimalStateDisappear(), false);
    }

    public void KickSuccess ()
    {
        if (this.animalObject != null)
        {
            this.animalObject.EnqueueChangeState (new AnimalStateKickSuccess (), false);
        }
    }

    public virtual void Release ()
    {
        Unplace ();
        FreeObject ();
    }

    public override void ResetPhysics ()
    {
        if (this.animalObject != null && ManagerBase<DataManager>.Instance.IsOutdoor ())
        {
            animalObject.ForceUpdatePhysics ();
        }
    }

    /// <summary>
    /// Reports IDLE when the object was never loaded or has been freed, so callers get a state
    /// without a null check of their own.
    /// </summary>
    public E_ANIMAL_STATE GetAnimalCurrentState ()
    {
        if (this.animalObject != null)
        {
            return this.animalObject.GetCurrentState ();
        }

        return E_ANIMAL_STATE.IDLE;
    }

    protected void LoadObject ()
    {
        var animalGO = ResourceHelper.CreateAnimal (-1, 0, "+Animal", GameManager.Scene.AnimalGroup.transform);
        animalObject = GOHelper.GetComponent<AnimalObject> (animalGO);
        GOHelper.GetComponent<AnimalActionKick> (animalGO);
        // Copies bundle number, ID, name, bone name, walk speed and run speed from the reference
        // data, plus the slot ID, onto the component.
        animalObject.SetResourceInfo (lData.AnimalRef.BundleNumber, lData.AnimalRef.ID, lData.AnimalRef.Name, lData.AnimalRef.BoneName,
                                  lData.AnimalRef.WalkSpeed, lData.AnimalRef.RunSpeed, lData.SlotID);
    }

    /// <summary>
    /// OnFreeResource is called before the GameObject is destroyed. The field is then nulled so
    /// that a second call, and the null-guarded methods, do nothing.
    /// </summary>
    protected void FreeObject ()
    {
        if (animalObject != null)
        {
            animalObject.OnFreeResource ();
            GameObject.Destroy (this.animalObject.gameObject);
            animalObject = null;
        }
    }

    protected void Place ()
    {
        UpdatePhysics ();
        if (animalObject != null)
        {
            animalObject.gameObject.SetActive (true);
        }
    }

    protected void Unplace ()
    {
        if (animalObject != null)
        {
            animalObject.gameObject.SetActive (false);
        }
    }

    /// <summary>
    /// Places the object on its slot's grid cell. The slot's GridPos gives both the 2D logic
    /// position and a height found by raycasting against the mountable collision mask. If the
    /// object is missing or the slot ID is not in AnimalSlots, nothing is moved, and Place still
    /// activates the object wherever it is.
    /// </summary>
    private void UpdatePhysics ()
    {
        if (animalObject != null && ManagerBase<DataManager>.Instance.AnimalSlots.ContainsKey (lData.SlotID))
        {
            GridPos gp = ManagerBase<DataManager>.Instance.AnimalSlots[lData.SlotID].GetGridPos ();
            float h = MathFunctions.GetRaycastHeightByGridPos (true, gp, LayerDef.maskForMountableCollision);

            Vector2 pos = MathFunctions.GetLogicPosByGridPos (gp);

            animalObject.gameObject.transform.parent = GameManager.Scene.AnimalGroup.transform;
            animalObject.isOutdoor = true;
            animalObject.SetPosition (pos);
            animalObject.SetHeight (h);
            // Integer Random.Range excludes its upper bound, so the facing is a whole degree from
            // 0 to 359.
            animalObject.SetAngle (UnityEngine.Random.Range (0, 360));
            animalObject.ForceUpdatePhysics ();

            animalObject.gameObject.SetActive(true);

            // Tags the GameObject's Identity component with this controller's instance ID.
            GOHelper.GetComponent<Identity> (animalObject.gameObject).instanceID = this.instanceID;
        }
    }

    public void OnLevelUp()
    {
        if (animalObject != null)
        {
            this.animalObject.OnLevelUp();
        }
    }
}
