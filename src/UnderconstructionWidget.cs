/*
 * Shows the under-construction popup for one building: its localized name, a countdown to
 * completion that updates every second, and the crystal price to finish now, or a Free marker in
 * tutorial mode or at low avatar level. SetBuildTimeData has to run first, since OnUpdateView does
 * nothing while identity is null. OnUpdateView then copies the target's lock state onto the finish
 * button and starts the CalcTimeCrystal loop, which hides the widget once time runs out.
 * OnClickFinishNow locks the target, shrinks the popup and calls OnClickOKCrystal. That method
 * marks the target's build state and sends the request for its type with the crystal value the
 * loop last computed; on success the lock is released, on failure the diamond shop opens.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Core;
using QuavaRix;
using QuavaRix.Blueprint;

public class UnderconstructionWidget : PopupBaseType0
{
    public GameObject crystalView;
    public UILabel timeView;
    public UILabel crystalCount;
    public TButtonEnabler tButtonEnabler;

    /// <summary>
    /// Completion time of the construction; the remaining time is this value minus the network
    /// manager's current time.
    /// </summary>
    private DateTime buildAt;
    private Identity identity;
    /// <summary>
    /// Lock holder cached by OnUpdateView; Unlock refreshes the button only when it is handed this
    /// same object.
    /// </summary>
    private ILockable lockableData;
    /// <summary>
    /// Skip price from the countdown loop's latest pass; OnClickOKCrystal sends this value even
    /// when the Free marker is shown instead of it.
    /// </summary>
    private int crystal;
    protected override void Awake()
    {
        base.Awake();

        // The popup's expandable view is the "Child" transform; CalcTimeCrystal later writes the
        // building name into "Child/Name".
        SetupViewTransform(transform.Find("Child"));
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnUpdateView()
    {
        if (identity != null)
        {
            // The lookup is redone on every view update, and the button is enabled only while the
            // target is not locked, so a finish request still waiting for its reply keeps the
            // button disabled.
            lockableData = GetLockable(identity.instanceID);

            if (lockableData != null)
            {
                tButtonEnabler.enableButton = !lockableData.IsLocked();
            }

            StartCoroutine(CalcTimeCrystal());
        }
    }

    /// <summary>
    /// Maps the instance's type to the matching DataManager lookup: the six building kinds share
    /// GetBuilding, while factory, facility and ranch each have their own getter, the last two
    /// taking the id cast to int. Any other type yields null.
    /// </summary>
    private ILockable GetLockable(InstanceID instanceID)
    {
        ILockable result = null;

        switch (instanceID.idType)
        {
            case IdentifierType.Aquarium:
            case IdentifierType.House:
            case IdentifierType.Shop:
            case IdentifierType.SlotBuilding:
            case IdentifierType.Laboratory:
            case IdentifierType.CraftShop:
                {
                    result = ManagerBase<DataManager>.Instance.GetBuilding(instanceID);
                    break;
                }
            case IdentifierType.Factory:
                {
                    result = ManagerBase<DataManager>.Instance.GetFactory(instanceID.id);
                    break;
                }
            case IdentifierType.Facility:
                {
                    result = ManagerBase<DataManager>.Instance.GetFacility((int)instanceID.id);
                    break;
                }
            case IdentifierType.Ranch:
                {
                    result = ManagerBase<DataManager>.Instance.GetRanch((int)instanceID.id);
                    break;
                }           
        }

        return result;
    }

    protected override void OnBeginShrink()
    {
    }

    /// <summary>
    /// Example: a buildAt 90 seconds after the network time gives a 90-second span; once buildAt
    /// has passed, the span is negative.
    /// </summary>
    private TimeSpan GetRemainTime()
    {
        return buildAt - ManagerBase<NetworkManager>.Instance.Now;
    }

    IEnumerator CalcTimeCrystal()
    {
        // Only the name is chosen per type here; CraftShop has no case, so its name label is set
        // to the empty string.
        string buildName = string.Empty;

        switch (identity.instanceID.idType)
        {
            case IdentifierType.SlotBuilding:
                {
                    var data = ManagerBase<DataManager>.Instance.GetBuilding(identity.instanceID) as SlotBuildingData;
                    buildName = data.BuildingRef.L10N().ExtName;
                    break;
                }
            case IdentifierType.House:
                {
                    var data = ManagerBase<DataManager>.Instance.GetBuilding(identity.instanceID) as HouseData;
                    buildName = data.HouseRef.L10N().ExtName;
                    break;
                }
            case IdentifierType.Shop:
                {
                    var data = ManagerBase<DataManager>.Instance.GetBuilding(identity.instanceID) as ShopData;
                    buildName = data.ShopRef.L10N().ExtName;
                    break;
                }
            case IdentifierType.Aquarium:
                {
                    var data = ManagerBase<DataManager>.Instance.GetBuilding(identity.instanceID) as AquariumData;
                    buildName = data.AquariumRef.L10N().ExtName;
                    break;
                }
            case IdentifierType.Laboratory:
                {
                    var data = ManagerBase<DataManager>.Instance.GetBuilding(identity.instanceID) as LaboratoryData;
                    buildName = data.LaboratoryRef.L10N().ExtName;
                    break;
                }
            case IdentifierType.Factory:
                {
                    var data = ManagerBase<DataManager>.Instance.GetFactory(identity.instanceID.id);
                    buildName = data.FactoryRef.L10N().ExtName;
                    break;
                }
            case IdentifierType.Facility:
                {
                    var data = ManagerBase<DataManager>.Instance.GetFacility((int)identity.instanceID.id);
                    buildName = data.FacilityRef.L10N().ExtName;
                    break;
                }
            case IdentifierType.Ranch:
                {
                    var data = ManagerBase<DataManager>.Instance.GetRanch((int)identity.instanceID.id);
                    buildName = data.RanchRef.L10N().ExtName;
                    break;
                }
        }
             
        transform.Find("Child/Name").GetComponent<UILabel>().text = buildName;

        // Loops until the remaining time reaches zero; as a coroutine of this component, it also
        // stops if the widget's GameObject is deactivated or destroyed.
        while (true)
        {
            TimeSpan spanTime = GetRemainTime();

            // The int cast truncates, so 0.9 seconds left already counts as done and hides the
            // widget, while 1.2 seconds gives one more tick.
            if ((int)spanTime.TotalSeconds <= 0)
            {
                ManagerBase<WidgetManager>.Instance.HideWidget("UnderConstruction Widget");
                yield break;
            }

            timeView.text = StringUtil.GetFullTimeSpanString(spanTime);

            // Recomputed on each tick from buildAt, so the price shown and the price sent by
            // OnClickOKCrystal follow the countdown.
            crystal = DataHelper.CalcCrystalOnSkipBuildTime(buildAt);

            // Example: if the constant is 5, an avatar at level 5 sees Free and one at level 6
            // sees the price; tutorial mode shows Free at any level.
            if (ManagerBase<UIManager>.Instance.IsTutorialMode() ||
               ManagerBase<DataManager>.Instance.GetMyAvatar().Level <= BlueprintStorage.Instance.GetConstantInt(ConstantType.FreePlayFactoryCompleteNowLevel))
            {
                crystalCount.gameObject.SetActive(false);              
                crystalCount.transform.parent.Find("Free").gameObject.SetActive(true);
            }
            else
            {
                crystalCount.text = NumberExternsions.ToNumberString(crystal);
                crystalCount.transform.parent.Find("Free").gameObject.SetActive(false);
            }
                
           
            // The realtime wait ignores Time.timeScale, so the countdown keeps ticking once a
            // second while game time is scaled or paused.
            yield return new WaitForSecondsRealtime(1);
        }
    }

    /// <summary>
    /// Stores the target and its completion time; call this before the view update that starts the
    /// countdown, since OnUpdateView skips a null identity.
    /// </summary>
    public void SetBuildTimeData(Identity indentity, DateTime buildAt)
    {
        this.identity = indentity;
        this.buildAt = buildAt;
    }


    public void OnClickFinishNow()
    {
        // Clicks are ignored unless the popup is expanded with no state request pending.
        if(!IsExpanded())
        {
            return;
        }

        ILockable lockable = GetLockable(identity.instanceID);

        // A target that is already locked has a finish request waiting for its reply, so a second
        // click sends nothing.
        if (!(lockable.IsLocked()))
        {
            //lock button
            lockable.Lock(true);
            tButtonEnabler.enableButton = !lockable.IsLocked();

            // The popup shrinks before the request is sent; the button was disabled just above, so
            // it stays off while the lock holds.
            Shrink();

            OnClickOKCrystal();
        }       
    }

    public void OnClickOKCrystal()
    {
        // Once the countdown has reached zero, no request is sent; this matches the loop, which
        // hides the widget at that point.
        if ((int)GetRemainTime().TotalSeconds <= 0)
        {
            return;
        }

        // The factory, ranch and facility success callbacks capture this local, so they look up
        // the lock holder of this instance when the reply arrives.
        var instanceID = identity.instanceID;
        BuildingData buildData = null;

        // Each case takes the same steps: fetch the data, set its build state locally before any
        // reply (COMPLETENOW, or COMPLETEAUTO for a facility), then send the type's request with
        // the crystal price; success releases the lock and failure opens the diamond shop.
        switch (identity.instanceID.idType)
        {
            case IdentifierType.Factory:
                {
                    FactoryData data = ManagerBase<DataManager>.Instance.GetFactory(identity.instanceID.id);
                    
                    if(data != null)
                    {
                        data.BuildState = FactoryBuildState.COMPLETENOW;
                    }

                    NetworkHelper.SendFactoryCompleteNow(identity.instanceID.id, data.FactoryRef.ID, crystal, 
                        () => { Unlock(GetLockable(instanceID)); },
                        () => { ShowDiamondShop(); }
                    );

                    break;
                }
            case IdentifierType.Ranch:
                {
                    RanchData data = ManagerBase<DataManager>.Instance.GetRanch((int)identity.instanceID.id);

                    if (data != null)
                    {
                        data.BuildState = RanchBuildState.COMPLETENOW;
                    }
                    
                    NetworkHelper.SendRanchCompleteNow((int)identity.instanceID.id, data.RanchRef.ID, crystal,
                        () => { Unlock(GetLockable(instanceID)); },
                        () => { ShowDiamondShop(); }
                   );

                    break;
                }
            case IdentifierType.SlotBuilding:
                {
                    buildData = ManagerBase<DataManager>.Instance.GetBuilding(identity.instanceID);

                    if (buildData != null)
                    {
                        buildData.BuildState = BuildingBuildState.COMPLETENOW;
                    }

                    var data = buildData as SlotBuildingData;

                    // The building cases release lockableData, the holder cached by OnUpdateView,
                    // rather than looking it up again.
                    NetworkHelper.SendSlotBuildingCompleteNow((int)identity.instanceID.id, data.BuildingRef.ID, crystal, 
                        () => { Unlock(lockableData); },
                        () => { ShowDiamondShop(); }
                   );

                    break;
                }
            case IdentifierType.Aquarium:
                {
                    buildData = ManagerBase<DataManager>.Instance.GetBuilding(identity.instanceID);

                    if (buildData != null)
                    {
                        buildData.BuildState = BuildingBuildState.COMPLETENOW;
                    }

                    var data = buildData as AquariumData;

                    // Aquarium and laboratory requests carry only the blueprint ID and the price,
                    // and the craft shop request carries only the price, with no instance id.
                    NetworkHelper.SendAquariumCompleteNow(data.AquariumRef.ID, crystal,
                        () => { Unlock(lockableData); },
                        () => { ShowDiamondShop(); }
                    );

                    break;
                }
            case IdentifierType.Laboratory:
                {
                    buildData = ManagerBase<DataManager>.Instance.GetBuilding(identity.instanceID);

                    if (buildData != null)
                    {
                        buildData.BuildState = BuildingBuildState.COMPLETENOW;
                    }
                        
                    var data = buildData as LaboratoryData;

                    NetworkHelper.SendLaboratoryCompleteNow(data.LaboratoryRef.ID, crystal, 
                        () => { Unlock(lockableData); },
                        () => { ShowDiamondShop(); }
                    );

                    break;
                }
            case IdentifierType.CraftShop:
                {
                    buildData = ManagerBase<DataManager>.Instance.GetBuilding(identity.instanceID);

                    if (buildData != null)
                    {
                        buildData.BuildState = BuildingBuildState.COMPLETENOW;
                    }

					NetworkHelper.SendCraftShopCompleteNow(crystal,
						() => { Unlock(lockableData); },
						() => { ShowDiamondShop(); }
					);

                    break;
                }  
            case IdentifierType.Facility:
                {
                    var data = ManagerBase<DataManager>.Instance.GetFacility((int)identity.instanceID.id);

                    if (data != null)
                    {
                        data.BuildState = FacilityBuildState.COMPLETEAUTO;
                    }

                    NetworkHelper.SendFacilityTimeSkip((int)identity.instanceID.id, data.FacilityRef.ID, crystal, 
                         () => { Unlock(GetLockable(instanceID)); },
                         () => { ShowDiamondShop(); }
                    );

                    break;
                }
        }

        // Deselection happens as soon as the request is sent, without waiting for its reply.
        ManagerBase<UIManager>.Instance.DeselectObject();
    }

    private void ShowDiamondShop()
    {
        ManagerBase<UIManager>.Instance.ShowDiamondShopWidget();
    }

    /// <summary>
    /// Releases the lock; the button is refreshed only when the holder is the one cached by
    /// OnUpdateView and the button component is still present.
    /// </summary>
    private void Unlock(ILockable data)
    {
        data.Lock(false);

        if(data == lockableData)
        {
            if (tButtonEnabler != null)
            {
                tButtonEnabler.enableButton = !lockableData.IsLocked();
            }
        }
    }

    void OnNavigateBack()
    {
        ManagerBase<UIManager>.Instance.DeselectObject();
    }
}
