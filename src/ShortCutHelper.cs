/*
 * Turns a quest shortcut, made of a QuestShortCutType and one integer parameter, into guidance in
 * the game world. Depending on the type, it moves the camera onto an object and selects it, opens
 * a tab of the HUD build menu, or shows a pointing arrow or finger widget. DoShortCut dispatches
 * to one static handler per type, and each handler reports whether it could act; most handlers can
 * only act in the outdoor scene. Handlers read live state from DataManager and the per-kind
 * managers, and static tables from BlueprintStorage; some fall back to another handler, as Stuff
 * does. The facility move guide chains ShowArrowOnEdit, NextEditStep and WaitArrowTime in that
 * order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using QuavaRix.Blueprint;
using QuavaRix;

public class ShortCutHelper
{
    /// <summary>
    /// World point the camera looks at whenever a build menu is opened instead of an existing
    /// object. It is a mutable static, so changing it affects every build-menu handler here, as
    /// well as Farm and UiLivestock.
    /// </summary>
    static public Vector3 buildingCameraPos = new Vector3(-30, 0, 18);

	/// <summary>
	/// Returns true only when the chosen handler found something to show or open; false means
	/// nothing happened for that type. The meaning of param depends on the type: an NPC, factory,
	/// tree, crop, ranch, livestock, facility or item reference ID. Several handlers treat 0 as
	/// "pick a suitable one". Types with no case, and UI_Popup_Find, fall through to false.
	/// </summary>
	static public bool DoShortCut(QuestShortCutType type, int param)
	{
		switch( type )
		{
		case QuestShortCutType.NPC :
			if( Npc(param) ) return true;
			break;
		case QuestShortCutType.Factory :
			if( Factory(param) ) return true;
			break;
		case QuestShortCutType.UI_Social :
			if( UiSocial() ) return true;
			break;
		case QuestShortCutType.Site :
			if( Site() ) return true;
			break;
		case QuestShortCutType.Tree :
			if( Tree(param) ) return true;
			break;
		case QuestShortCutType.UI_Factory :
			if( UiFactory(param) ) return true;
			break;
		case QuestShortCutType.UI_Tree :
			if( UiTree(param) ) return true;
			break;
		case QuestShortCutType.Pond :
			if( Pond() ) return true;
			break;
		case QuestShortCutType.WildObject :
			if( WildObject() ) return true;
			break;
		// UiPopupFind is not called here, so this type always yields false.
		case QuestShortCutType.UI_Popup_Find :
            break;
        case QuestShortCutType.Farm:
            if (Farm()) return true;
            break;
        case QuestShortCutType.Crop:
            if (Crop(param)) return true;
            break;
        case QuestShortCutType.Animal:
            if (Animal(param)) return true;
            break;
        case QuestShortCutType.Ranch:
            if (Ranch(param)) return true;
            break;
        case QuestShortCutType.FurnitureShop:
            if (FurnitureShop()) return true;
            break;
        case QuestShortCutType.EquipmentShop:
            if (EquipmentShop()) return true;
            break;
        case QuestShortCutType.BeautyShop:
            if (BeautyShop()) return true;
            break;
        case QuestShortCutType.UI_Ranch:
            if (UiRanch(param)) return true;
            break;
        case QuestShortCutType.UI_Livestock:
            if (UiLivestock(param)) return true;
            break;
        case QuestShortCutType.Livestock:
            if (Livestock(param)) return true;
            break;
        case QuestShortCutType.BoardOrder:
            if (BoardOrder()) return true;
            break;
        case QuestShortCutType.UI_Artifact:
            if (UiArtifact(param)) return true;
            break;
        case QuestShortCutType.RoadShop:
            if (RoadShop()) return true;
            break;
        case QuestShortCutType.Fishing:
            if (Fishing()) return true;
            break;
        case QuestShortCutType.Raft:
            if (Raft()) return true;
            break;
        case QuestShortCutType.House:
            if (House()) return true;
            break;
        case QuestShortCutType.UI_SocialHelp:
            if (UiSocialHelp()) return true;
            break;
        case QuestShortCutType.BoatOrder:
            if (BoatOrder()) return true;
            break;
        case QuestShortCutType.BuildFacility:
            if (BuildFacility(param)) return true;
            break;
        case QuestShortCutType.UseFacility:
            if (UseFacility(param)) return true;
            break;
        case QuestShortCutType.MoveFacility:
            if (MoveFacility(param)) return true;
            break;
        case QuestShortCutType.Facility:
            if (Facility(param)) return true;
            break;
        case QuestShortCutType.UI_Facility:
            if (UiFacility(param)) return true;
            break;
        case QuestShortCutType.RoadShop_PostBox:
            if (RoadShopPostBox()) return true;
            break;
        case QuestShortCutType.Stuff:
            if (Stuff(param)) return true;
            break;
        case QuestShortCutType.UI_Farm:
            if (UiFarm()) return true;
            break;
        }
		return false;
	}

    /// <summary>
    /// Points at one item cell of the PropSelect widget's grid. It first waits until the widget is
    /// active, then polls once per frame until the grid holds items, and ends early if the widget
    /// can no longer be found. The grid is then scrolled so the matching cell sits two positions
    /// from the top. For example, a cell at Index 5 scrolls to position 3, while Index 0 or 1
    /// clamps to 0. If no cell has the reference ID, the grid stays at its reset position.
    /// </summary>
    public static IEnumerator ShowArrowOnShopMenu(int itemRef)
    {
        yield return new WaitUntil(() => ManagerBase<WidgetManager>.Instance.IsWidgetActive("PropSelect Widget"));

        while (true)
        {
            PropSelectWidget widget = ManagerBase<WidgetManager>.Instance.GetWidget<PropSelectWidget>("PropSelect Widget");
            // A widget that disappears while the grid is still empty ends the coroutine without
            // showing anything.
            if (widget == null) yield break;

            if (widget.uiGrid.Items != null && widget.uiGrid.Items.Count >0)
                break;

            yield return null;   
        }

		{
			PropSelectWidget widget = ManagerBase<WidgetManager>.Instance.GetWidget<PropSelectWidget>("PropSelect Widget");
			// Every grid item is cast to PropCellData and matched on its blueprint refId, the same
			// ID the build-menu handlers pass in.
			var slotData = widget.uiGrid.Items.Find(obj => (obj as PropCellData).Data.refId == itemRef);
			
			UIReuseScrollView scroll = widget.uiGrid.m_ReuseScrollView;
			scroll.ResetPosition();
			if(slotData != null)
			{
				widget.uiGrid.SetPosition(Mathf.Max(0, slotData.Index - 2));
			}
			// One frame is yielded after repositioning so the scroll view can lay out its reused
			// cells before FindSlot searches for the slot object.
			yield return null;
			
			GameObject slot = widget.FindSlot(itemRef);
			if (slot != null)
			{
                // The surface arrow follows the slot's transform, so it stays on the cell while
                // the list moves. It is hidden after three seconds whether or not the player
                // tapped it.
                ManagerBase<WidgetManager>.Instance.ShowWidget("Touch Arrow Surface Widget").GetComponent<TFollowTransform>().target = slot.transform;
                yield return new WaitForSeconds(3f);
                ManagerBase<WidgetManager>.Instance.HideWidget("Touch Arrow Surface Widget");
			}
		}
	}

	/// <summary>
	/// Resolution order: an active NPC in the current scene is focused and selected. Otherwise,
	/// outdoors, the shop building the NPC belongs to is focused. Otherwise, indoors, an arrow is
	/// shown at the exit warp and true is returned even though the NPC itself is not shown.
	/// </summary>
	static public bool Npc(int npcRefID)
    {
        NPC npc = ManagerBase<NPCManager>.Instance.GetNPC(npcRefID);
		if (npc != null && npc.gameObject.activeSelf)
		{
			GameManager.Scene.CameraController.SetLookAtTarget(npc.transform);
            ManagerBase<UIManager>.Instance.SelectTarget(npc.gameObject);
            return true;
        }
        else if (ManagerBase<DataManager>.Instance.IsOutdoor())
        {
			NpcData data = ManagerBase<NPCManager>.Instance.GetData( new InstanceID(IdentifierType.Npc, npcRefID) );
			// A BuildingID of 0 or less means the NPC has no building to point at, so the method
			// returns false outdoors.
			if( data.npcRef.BuildingID > 0 )
			{
				BuildingController buildingController = null;
                // An NPC whose default agent state is the hair designer's is matched to the beauty
                // shop controller instead of being looked up as a Shop by BuildingID.
                if (data.npcRef.DefaultAgentState == NTAgentStateHairDesigner_Default.StateID)
                {
                    buildingController = ManagerBase<BuildingManager>.Instance.FindBeautyShopController();
                } 
                else
                {
                    buildingController = ManagerBase<BuildingManager>.Instance.FindControllerByRefID(IdentifierType.Shop, data.npcRef.BuildingID);
                }
				if( buildingController != null )
				{
                    GameManager.Scene.CameraController.SetLookAtTarget( buildingController.GetGameObject().transform );
                    ManagerBase<UIManager>.Instance.SelectTarget(buildingController.GetGameObject());
                    return true;
                }
            }
		}
        else
        {
            ShowArrowAtWarp();
            return true;
        }
        return false;
	}

    /// <summary>
    /// Reuses the back-arrow widget if one is already shown; otherwise a new one is shown attached
    /// to the exit warp found by SceneHelper. Height 0 and a timer of 3 are set on whichever widget
    /// is used.
    /// </summary>
    public static void ShowArrowAtWarp()
    {
        Warp warp = SceneHelper.FindExitWarp();
        ArrowWidget arrow = ManagerBase<WidgetManager>.Instance.GetWidget<ArrowWidget>("Touch Arrow Back Widget");
        if (arrow == null) arrow = ManagerBase<WidgetManager>.Instance.ShowWidget("Touch Arrow Back Widget", warp.gameObject.transform) as ArrowWidget;
        arrow.GetComponent<TFollowObject>().height = 0;
        arrow.GetComponent<ArrowWidget>().timer = 3f;
    }

    /// <summary>
    /// Finds where an item comes from and sends the player there, outdoors only. Sources are tried
    /// in a fixed order: factory recipes, livestock products, tree fruit, crops, then shellfish
    /// placed in the world. The first table match decides the handler. An in-world handler that
    /// fails falls back to the matching build-menu handler through the || chain.
    /// </summary>
    static public bool Stuff(int itemRefID)
    {
        if (ManagerBase<DataManager>.Instance.IsOutdoor())
        {
            // An item with a factory recipe is decided here alone. The first factory blueprint
            // whose Type equals the recipe's Type is used; if no factory type matches, the method
            // returns false without checking the other sources.
            FactoryRecipe recipe = BlueprintStorage.Instance.Tables.FactoryRecipe[itemRefID];
            if (recipe != null)
            {
                foreach (var pair in BlueprintStorage.Instance.Tables.Factory.Records)
                {
                    if (pair.Value.Type == recipe.Type)
                    {
                        int factoryRefID = pair.Key;
                        // Factory is tried first; if no such factory is found in the scene,
                        // UiFactory opens the factory build menu with an arrow on that blueprint.
                        return Factory(factoryRefID) || UiFactory(factoryRefID);
                    }
                }
                return false;
            }

            Stuff stuff = BlueprintStorage.Instance.Tables.Stuff[itemRefID];
            foreach (var pair in BlueprintStorage.Instance.Tables.Livestock.Records)
            {
                if (pair.Value.Product.ItemRef == itemRefID)
                {
                    // The first livestock blueprint producing this item decides: an owned animal
                    // of that kind is focused, otherwise the ranch build menu opens through
                    // UiLivestock.
                    return Livestock(pair.Key) || UiLivestock(pair.Key);
                }
            }
            foreach (var pair in BlueprintStorage.Instance.Tables.Tree.Records)
            {
                if (pair.Value.FruitID == itemRefID)
                {
                    int treeRefID = pair.Key;
                    // The first tree blueprint whose fruit is this item is used, with the tree
                    // build menu as fallback.
                    return Tree(treeRefID) || UiTree(treeRefID);
                }
            }
            foreach (var pair in BlueprintStorage.Instance.Tables.Crop.Records)
            {
                // Matches the crop record's ID field, not its table key, but passes the key to
                // Crop. If no planted crop is found, the player is sent to a farm plot, and
                // finally to the build menu.
                if (pair.Value.ID == itemRefID)
                {
                    int cropRefID = pair.Key;
                    return Crop(cropRefID) || Farm() || UiFarm();
                }
            }
            // Unlike the table lookups above, this scans live shellfish instances. It considers
            // only those with a spawned controller and a reference whose Reward is this item.
            foreach (var pair in ManagerBase<DataManager>.Instance.Shellfishes)
            {
                var ctrl = ManagerBase<ShellfishManager>.Instance.FindController(pair.Value.InstanceID);
                if (ctrl != null &&
                    ctrl.GetData().ShellfishRef != null &&
                    ctrl.GetData().ShellfishRef.Reward == itemRefID)
                {
                    return Shellfish(ctrl);
                }
            }
        }
        return false;
    }

    /// <summary>
    /// With factoryRefID 0, only factories that are neither waiting to be built nor waiting to
    /// finish are considered. Among them, the last one with a finished product is preferred,
    /// otherwise the first eligible one. For example, with A (no product), B and C (both with
    /// products), C is picked. If that yields no controller, control continues to the lookup by
    /// reference ID, here with 0.
    /// </summary>
    static public bool Factory(int factoryRefID)
    {
        if (ManagerBase<DataManager>.Instance.IsOutdoor())
        {
            if (factoryRefID == 0)
            {
                var factoryDatas = ManagerBase<DataManager>.Instance.GetFactoryList();
                FactoryData targetData = null;
                foreach (var pair in factoryDatas)
                {
                    if (pair.Value.IsWaitForBuild() || pair.Value.IsWaitForBuildComplete())
                        continue;
                    if (targetData == null)
                        targetData = pair.Value;
                    if (pair.Value.HasCompleteProduct())
                        targetData = pair.Value;
                }
                if (targetData != null)
                {
                    var factoryCtrl = ManagerBase<FactoryManager>.Instance.FindController(targetData.FactoryID);
                    if (factoryCtrl != null)
                    {
                        GameManager.Scene.CameraController.SetLookAtTarget(factoryCtrl.GetGameObject().transform);
                        ManagerBase<UIManager>.Instance.SelectTarget(factoryCtrl.GetGameObject());
                        return true;
                    }
                }
            }
            var buildingController = ManagerBase<FactoryManager>.Instance.FindControllerByRefID(factoryRefID);
            if (buildingController != null)
            {
                GameManager.Scene.CameraController.SetLookAtTarget(buildingController.GetGameObject().transform);
                ManagerBase<UIManager>.Instance.SelectTarget(buildingController.GetGameObject());
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Opens the friend panel on Social tab 0 with the panel offset reset. It has no outdoor check
    /// and always returns true.
    /// </summary>
    static public bool UiSocial()
    {
        ManagerBase<UIManager>.Instance.SetTabIndex(UITabs.Social, 0);
        ManagerBase<UIManager>.Instance.SetPanelOffset(Vector2.zero);
        var widget = ManagerBase<WidgetManager>.Instance.GetWidget<MainHUDWidget>("Main HUD Widget");
        widget.OnClickFriend();
        return true;
    }

    /// <summary>
    /// Focuses the camera on a site that is not yet opened, as returned by SiteManager, without
    /// selecting it.
    /// </summary>
    static public bool Site()
    {
        if (ManagerBase<DataManager>.Instance.IsOutdoor())
        {
            var go = ManagerBase<SiteManager>.Instance.GetNotOpenSite();
            if (go != null)
            {
                GameManager.Scene.CameraController.SetLookAtTarget(go.transform);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Same selection rule as Factory with ID 0, applied to trees: the last tree in HasFruit state
    /// wins, otherwise the first tree listed. For example, trees X (growing) and Y (HasFruit) pick
    /// Y. When nothing is found, the lookup by reference ID runs with 0.
    /// </summary>
    static public bool Tree(int treeRefID)
    {
        if (ManagerBase<DataManager>.Instance.IsOutdoor())
        {
            if (treeRefID == 0)
            {
                var treeDatas = ManagerBase<DataManager>.Instance.GetTrees();
                TreeData targetData = null;
                foreach (var pair in treeDatas)
                {
                    if (targetData == null)
                        targetData = pair.Value;
                    if (pair.Value.State == TreeData.TreeState.HasFruit)
                        targetData = pair.Value;
                }
                if (targetData != null)
                {
                    var treeCtrl = ManagerBase<TreeManager>.Instance.FindController(targetData.ID);
                    if (treeCtrl != null)
                    {
                        GameManager.Scene.CameraController.SetLookAtTarget(treeCtrl.GetGameObject().transform);
                        ManagerBase<UIManager>.Instance.SelectTarget(treeCtrl.GetGameObject());
                        return true;
                    }
                }
            }
            var buildingController = ManagerBase<TreeManager>.Instance.FindControllerByRefID(treeRefID);
            if (buildingController != null)
            {
                GameObject go = buildingController.GetGameObject();
                GameManager.Scene.CameraController.SetLookAtTarget(go.transform);
                ManagerBase<UIManager>.Instance.SelectTarget(go);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Opens the HUD build menu on the Props tab for factories and starts the shop-menu arrow as a
    /// coroutine on the HUD widget; the camera then moves to buildingCameraPos. The tab and panel
    /// offset are set before OnToggleMenu so the menu opens at that tab and scroll position.
    /// Returns false indoors.
    /// </summary>
    static public bool UiFactory(int factoryRefID)
    {
        if (ManagerBase<DataManager>.Instance.IsOutdoor())
        {
            ManagerBase<UIManager>.Instance.SetTabIndex(UITabs.Props, (int)FieldBuildingType.Factory);
            ManagerBase<UIManager>.Instance.SetPanelOffset(Vector2.zero);
            var widget = ManagerBase<WidgetManager>.Instance.GetWidget<MainHUDWidget>("Main HUD Widget");
            widget.OnToggleMenu(widget.GetFieldDecoTarget().gameObject);

            widget.StopCoroutine("ShowArrowOnShopMenu");
            widget.StartCoroutine(ShowArrowOnShopMenu(factoryRefID));

            GameManager.Scene.CameraController.SetLookAtTarget(buildingCameraPos);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same flow as UiFactory, with the Props tab set to the tree category and the arrow looking
    /// for the tree blueprint ID.
    /// </summary>
    static public bool UiTree(int treeRefID)
    {
        if (ManagerBase<DataManager>.Instance.IsOutdoor())
        {
            ManagerBase<UIManager>.Instance.SetTabIndex(UITabs.Props, (int)FieldBuildingType.Tree);
            ManagerBase<UIManager>.Instance.SetPanelOffset(Vector2.zero);
            var widget = ManagerBase<WidgetManager>.Instance.GetWidget<MainHUDWidget>("Main HUD Widget");
            widget.OnToggleMenu(widget.GetFieldDecoTarget().gameObject);

            widget.StopCoroutine("ShowArrowOnShopMenu");
            widget.StartCoroutine(ShowArrowOnShopMenu(treeRefID));

            GameManager.Scene.CameraController.SetLookAtTarget(buildingCameraPos);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Uses the first record of the Farm blueprint table, whatever its key, as the item to point
    /// at; the loop breaks after one record. The Props tab is set to the tree category value, the
    /// same one Farm uses for its build-menu fallback.
    /// </summary>
    static public bool UiFarm()
    {
        if (ManagerBase<DataManager>.Instance.IsOutdoor())
        {
            QuavaRix.Blueprint.Farm farmData = null;
            foreach (var pair in BlueprintStorage.Instance.Tables.Farm.Records)
            {
                if( pair.Value != null )
                    farmData = pair.Value;
                break;
            }

            ManagerBase<UIManager>.Instance.SetTabIndex(UITabs.Props, (int)FieldBuildingType.Tree);
            ManagerBase<UIManager>.Instance.SetPanelOffset(Vector2.zero);
            var widget = ManagerBase<WidgetManager>.Instance.GetWidget<MainHUDWidget>("Main HUD Widget");
            widget.OnToggleMenu(widget.GetFieldDecoTarget().gameObject);

            widget.StopCoroutine("ShowArrowOnShopMenu");
            widget.StartCoroutine(ShowArrowOnShopMenu(farmData.ID));

            GameManager.Scene.CameraController.SetLookAtTarget(buildingCameraPos);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Focuses the pond and switches the GUI to the Pond Fishing widget, with startTab set to 1
    /// through the setup callback. Returns false if the ground has no pond.
    /// </summary>
    static public bool Pond()
    {
        if (ManagerBase<DataManager>.Instance.IsOutdoor())
        {
            var pond = GameManager.Scene.GetGround().pond;
            if (pond != null)
            {
                GameManager.Scene.CameraController.SetLookAtTarget(pond.transform);
                ManagerBase<UIManager>.Instance.ChangeToGUIView<PondFishingWidget>("Pond Fishing Widget", GUIViewOption.Default, a => a.startTab = 1);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Collects shellfish controllers within a fixed GridRect and focuses the first one whose game
    /// object exists. A null or empty list returns false.
    /// </summary>
    static public bool WildObject()
    {
        if (ManagerBase<DataManager>.Instance.IsOutdoor())
        {
            List<ShellfishController> controllers = ManagerBase<ShellfishManager>.Instance.FindAllController(new GridRect(-100, 100, -100, 100));
            if (controllers != null && controllers.Count > 0)
            {
                foreach (var ctrl in controllers)
                {
                    if (ctrl.GetGameObject() != null)
                    {
                        GameManager.Scene.CameraController.SetLookAtTarget(ctrl.GetGameObject().transform);
                        ManagerBase<UIManager>.Instance.SelectTarget(ctrl.GetGameObject());
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Always returns false; DoShortCut does not call it.
    /// </summary>
    static public bool UiPopupFind()
    {
        return false;
    }

    /// <summary>
    /// Looks for farm plots around the player's current position and focuses the first result.
    /// Plots with no crop reference are searched first, then any plot. Only when no plot is found
    /// at all does it open the build menu with an arrow on GameConfig.PropRefID_Farm, and in that
    /// case it still returns true.
    /// </summary>
    static public bool Farm()
    {
        if (ManagerBase<DataManager>.Instance.IsOutdoor())
        {
            var farmCtrls = ManagerBase<FarmManager>.Instance.FindControllers((Vector3)PlayerHelper.GetPlayer().currentPosition,
                (obj) => obj.GetData().CropRef == null);
            if (farmCtrls == null || farmCtrls.Count == 0)
            {
                farmCtrls = ManagerBase<FarmManager>.Instance.FindControllers((Vector3)PlayerHelper.GetPlayer().currentPosition,
                (obj) => true);
            }
            if (farmCtrls != null && farmCtrls.Count > 0)
            {
                GameManager.Scene.CameraController.SetLookAtTarget(farmCtrls[0].GetObject().transform);
                ManagerBase<UIManager>.Instance.SelectTarget(farmCtrls[0].GetGameObject());
                return true;
            }

            ManagerBase<UIManager>.Instance.SetTabIndex(UITabs.Props, (int)FieldBuildingType.Tree);
            ManagerBase<UIManager>.Instance.SetPanelOffset(Vector2.zero);
            var widget = ManagerBase<WidgetManager>.Instance.GetWidget<MainHUDWidget>("Main HUD Widget");
            widget.OnToggleMenu(widget.GetFieldDecoTarget().gameObject);

            widget.StopCoroutine("ShowArrowOnShopMenu");
            widget.StartCoroutine(ShowArrowOnShopMenu(GameConfig.PropRefID_Farm));

            GameManager.Scene.CameraController.SetLookAtTarget(buildingCameraPos);
            return true;
        }
        return false;
    }

    /// <summary>
    /// With ID 0, any plot showing a crop object qualifies; otherwise the crop reference's ID must
    /// also match. The crop object is checked first in the predicate, so CropRef is only read for
    /// plots showing a crop. The first result of the query around the player is focused; there is
    /// no build-menu fallback.
    /// </summary>
    static public bool Crop(int cropRefID)
    {
        if (ManagerBase<DataManager>.Instance.IsOutdoor())
        {
            Vector3 pos = (Vector3)PlayerHelper.GetPlayer().currentPosition;
            List<FarmController> farmCtrls = new List<FarmController>();
            if (cropRefID == 0)
            {                
                farmCtrls = ManagerBase<FarmManager>.Instance.FindControllers(pos, 
                    (obj) => obj.GetCropObject() != null);
            }
            else
            {
                farmCtrls = ManagerBase<FarmManager>.Instance.FindControllers(pos,
                    (obj) => (obj.GetCropObject() != null && obj.GetData().CropRef.ID == cropRefID));
            }

            if (farmCtrls != null && farmCtrls.Count > 0)
            {
                GameManager.Scene.CameraController.SetLookAtTarget(farmCtrls[0].GetObject().transform);
                ManagerBase<UIManager>.Instance.SelectTarget(farmCtrls[0].GetGameObject());          
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// ID 0 takes the AnimalManager's single animal controller, if any; other IDs are resolved by
    /// FindAnimalObject. Only the camera moves; nothing is selected.
    /// </summary>
    static public bool Animal(int animalRefID)
    {
        if (ManagerBase<DataManager>.Instance.IsOutdoor())
        {
            GameObject animalObj = null;
            if (animalRefID == 0)
            {
                var ctrl = ManagerBase<AnimalManager>.Instance.GetAnimalController();
                if (ctrl != null)
                    animalObj = ManagerBase<AnimalManager>.Instance.GetAnimalController().AnimalObject;
            }
            else
            {
                animalObj = ManagerBase<AnimalManager>.Instance.FindAnimalObject(animalRefID);
            }

            if (animalObj != null)
            {
                GameManager.Scene.CameraController.SetLookAtTarget(animalObj.transform);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// ID 0 focuses the first ranch that is neither waiting to be built nor waiting for completion
    /// and has a controller. Otherwise, or if none qualifies, it searches for a ranch whose
    /// reference ID equals ranchRefID, so ID 0 ends there too.
    /// </summary>
    static public bool Ranch(int ranchRefID)
    {
        if (ManagerBase<DataManager>.Instance.IsOutdoor())
        {
            if (ranchRefID == 0)
            {
                var ranchDatas = ManagerBase<DataManager>.Instance.GetRanches();
                foreach (var pair in ranchDatas)
                {
                    if (!pair.Value.IsWaitForBuild() && !pair.Value.IsWaitForBuildComplete())
                    {
                        var ranchCtrl = ManagerBase<RanchManager>.Instance.FindController(pair.Value.RanchID);
                        if (ranchCtrl != null)
                        {
                            GameManager.Scene.CameraController.SetLookAtTarget(ranchCtrl.GetGameObject().transform);
                            ManagerBase<UIManager>.Instance.SelectTarget(ranchCtrl.GetGameObject());
                            return true;
                        }
                    }
                }                
            }
            var ranchController = ManagerBase<RanchManager>.Instance.FindController(obj => obj.GetData().RanchRef.ID == ranchRefID);
            if (ranchController != null)
            {
                GameManager.Scene.CameraController.SetLookAtTarget(ranchController.GetGameObject().transform);
                ManagerBase<UIManager>.Instance.SelectTarget(ranchController.GetGameObject());
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Outdoors, the shop is focused and selected and true is returned. Indoors, nothing moves, and
    /// the result is true only when the current world scene's BuildingID is this shop's, meaning
    /// the player is already inside it.
    /// </summary>
    static public bool FurnitureShop()
    {
        var buildingCtrl = ManagerBase<BuildingManager>.Instance.FindFurnitureShopController();
        if (buildingCtrl != null)
        {
            if (ManagerBase<DataManager>.Instance.IsOutdoor())
            {
                GameManager.Scene.CameraController.SetLookAtTarget(buildingCtrl.GetGameObject().transform);
                ManagerBase<UIManager>.Instance.SelectTarget(buildingCtrl.GetGameObject());
            }
            else
            {
                return buildingCtrl.GetData().BuildingId == ManagerBase<DataManager>.Instance.GetWorldScene().BuildingID;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same rule as FurnitureShop, applied to the equipment shop controller.
    /// </summary>
    static public bool EquipmentShop()
    {
        var buildingCtrl = ManagerBase<BuildingManager>.Instance.FindEquipmentShopController();
        if (buildingCtrl != null)
        {
            if (ManagerBase<DataManager>.Instance.IsOutdoor())
            {
                GameManager.Scene.CameraController.SetLookAtTarget(buildingCtrl.GetGameObject().transform);
                ManagerBase<UIManager>.Instance.SelectTarget(buildingCtrl.GetGameObject());
            }
            else
            {
                return buildingCtrl.GetData().BuildingId == ManagerBase<DataManager>.Instance.GetWorldScene().BuildingID;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same rule as FurnitureShop, applied to the beauty shop controller.
    /// </summary>
    static public bool BeautyShop()
    {
        var buildingCtrl = ManagerBase<BuildingManager>.Instance.FindBeautyShopController();
        if (buildingCtrl != null)
        {
            if (ManagerBase<DataManager>.Instance.IsOutdoor())
            {
                GameManager.Scene.CameraController.SetLookAtTarget(buildingCtrl.GetGameObject().transform);
                ManagerBase<UIManager>.Instance.SelectTarget(buildingCtrl.GetGameObject());
            }
            else
            {
                return buildingCtrl.GetData().BuildingId == ManagerBase<DataManager>.Instance.GetWorldScene().BuildingID;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same flow as UiFactory, opening the Props tab on the ranch category with the arrow looking
    /// for ranchRefID.
    /// </summary>
    static public bool UiRanch(int ranchRefID)
    {
        if (ManagerBase<DataManager>.Instance.IsOutdoor())
        {
            ManagerBase<UIManager>.Instance.SetTabIndex(UITabs.Props, (int)FieldBuildingType.Ranch);
            ManagerBase<UIManager>.Instance.SetPanelOffset(Vector2.zero);
            var widget = ManagerBase<WidgetManager>.Instance.GetWidget<MainHUDWidget>("Main HUD Widget");
            widget.OnToggleMenu(widget.GetFieldDecoTarget().gameObject);

            widget.StopCoroutine("ShowArrowOnShopMenu");
            widget.StartCoroutine(ShowArrowOnShopMenu(ranchRefID));

            GameManager.Scene.CameraController.SetLookAtTarget(buildingCameraPos);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Picks a ranch to show and a ranch-menu item to point at. With ID 0, the first ranch with
    /// room (no livestock list, or not full) is taken, else the first ranch. When the livestock
    /// blueprint exists, ranches of its type are scanned the same way and can replace that pick.
    /// With no ranch chosen, the camera goes to buildingCameraPos; otherwise it goes to the chosen
    /// ranch. Either way the ranch build menu opens and true is returned outdoors.
    /// </summary>
    static public bool UiLivestock(int livestockRefID)
    {
        if (ManagerBase<DataManager>.Instance.IsOutdoor())
        {
            RanchData targetData = null;
            if ( livestockRefID == 0 )
            {
                var datas = ManagerBase<DataManager>.Instance.GetRanches();
                foreach (var pair in datas)                
                {
                    if (targetData == null)
                        targetData = pair.Value;
                    if ( pair.Value.Livestocks == null || (!pair.Value.IsFull()) )
                    {
                        targetData = pair.Value;
                        break;
                    }                        
                }
            }
            var livestockRef = BlueprintStorage.Instance.Tables.Livestock[livestockRefID];
            if( livestockRef != null && ManagerBase<DataManager>.Instance.GetRanches() != null )
                foreach( var pair in ManagerBase<DataManager>.Instance.GetRanches() )
			{
                if (pair.Value.RanchRef.Type == livestockRef.Type)
                {
                    if (targetData == null)
                        targetData = pair.Value;
                    if ( pair.Value.Livestocks == null || (!pair.Value.IsFull()) )
                    {
                        targetData = pair.Value;
                        break;
                    }
                }
			}
			
			// Starts as the livestock ID, so when a ranch was chosen the arrow looks for that ID
			// in the ranch tab. It becomes the key of the first Ranch blueprint of the livestock's
			// type only when no ranch was chosen.
			int realRefID = livestockRefID;
            if (targetData == null)
            {
				if( livestockRef != null )
				{
					foreach( var pair in BlueprintStorage.Instance.Tables.Ranch.Records )
					{
						if( pair.Value.Type == livestockRef.Type )
						{
							realRefID = pair.Key;
							break;
						}
					}
				}
                GameManager.Scene.CameraController.SetLookAtTarget(buildingCameraPos);
            }
            else
            {
                var ranchCtrl = ManagerBase<RanchManager>.Instance.FindController(targetData.RanchID);
                GameManager.Scene.CameraController.SetLookAtTarget(ranchCtrl.GetGameObject().transform);
            }

            ManagerBase<UIManager>.Instance.SetTabIndex(UITabs.Props, (int)FieldBuildingType.Ranch);
            ManagerBase<UIManager>.Instance.SetPanelOffset(Vector2.zero);
            var widget = ManagerBase<WidgetManager>.Instance.GetWidget<MainHUDWidget>("Main HUD Widget");
            widget.OnToggleMenu(widget.GetFieldDecoTarget().gameObject);

            widget.StopCoroutine("ShowArrowOnShopMenu");
            widget.StartCoroutine(ShowArrowOnShopMenu(realRefID));

            return true;
        }
        return false;
    }

    /// <summary>
    /// Works on the player's livestock list and returns false when it is null or empty. ID 0
    /// focuses the first animal with a product, else the first animal in the list, and returns
    /// true. Any other ID focuses the first animal whose reference ID matches, returning false if
    /// none does. Controllers are found by the animal's ranch number and animal number.
    /// </summary>
    static public bool Livestock(int livestockRefID)
    {
        if (ManagerBase<DataManager>.Instance.IsOutdoor())
        {
            var datas = ManagerBase<DataManager>.Instance.GetLivestockList();
            if (datas != null && datas.Count > 0)
            {
                if (livestockRefID == 0)
                {
                    var targetData = datas.Find(obj => obj.HasProduct());
                    if (targetData != null)
                    {
                        var ranchCtrl = ManagerBase<LivestockManager>.Instance.FindController(targetData.RanchNo, targetData.AnimalNo);
                        GameManager.Scene.CameraController.SetLookAtTarget(ranchCtrl.GetGameObject().transform);
                        ManagerBase<UIManager>.Instance.SelectTarget(ranchCtrl.GetGameObject());
                    }
                    else
                    {
                        var ranchCtrl = ManagerBase<LivestockManager>.Instance.FindController(datas[0].RanchNo, datas[0].AnimalNo);
                        GameManager.Scene.CameraController.SetLookAtTarget(ranchCtrl.GetGameObject().transform);
                        ManagerBase<UIManager>.Instance.SelectTarget(ranchCtrl.GetGameObject());
                    }
                    return true;
                }
                else
                {
                    var targetData = datas.Find(a => a.LivestockRef.ID == livestockRefID);
                    if (targetData != null)
                    {
                        var ranchCtrl = ManagerBase<LivestockManager>.Instance.FindController(targetData.RanchNo, targetData.AnimalNo);
                        GameManager.Scene.CameraController.SetLookAtTarget(ranchCtrl.GetGameObject().transform);
                        ManagerBase<UIManager>.Instance.SelectTarget(ranchCtrl.GetGameObject());
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Focuses and selects the order board that belongs to the ground; outdoors this always returns
    /// true.
    /// </summary>
    static public bool BoardOrder()
    {
        if (ManagerBase<DataManager>.Instance.IsOutdoor())
        {
            var orderBoard = GameManager.Scene.GetGround().orderBoard;
            GameManager.Scene.CameraController.SetLookAtTarget(orderBoard.transform);
            ManagerBase<UIManager>.Instance.SelectTarget(orderBoard.gameObject);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Unlike the other build-menu handlers, this sets both the Props tab (decoration category) and
    /// the FieldProps tab (index 0). It also enters the outdoor placement state directly instead of
    /// toggling the HUD menu. The arrow is started only for a positive artifactRefID; 0 just opens
    /// the menu.
    /// </summary>
    static public bool UiArtifact(int artifactRefID)
    {
        if (ManagerBase<DataManager>.Instance.IsOutdoor())
        {
            ManagerBase<UIManager>.Instance.SetTabIndex(UITabs.Props, (int)FieldBuildingType.Decoration);
            ManagerBase<UIManager>.Instance.SetTabIndex(UITabs.FieldProps, 0);
            ManagerBase<UIManager>.Instance.ChangeState(new UIStatePlaceOutdoorReady());
            GameManager.Scene.CameraController.SetLookAtTarget(buildingCameraPos);

            if (artifactRefID > 0)
            {
                var widget = ManagerBase<WidgetManager>.Instance.GetWidget<MainHUDWidget>("Main HUD Widget");
                widget.StopCoroutine("ShowArrowOnShopMenu");
                widget.StartCoroutine(ShowArrowOnShopMenu(artifactRefID));
            }

            return true;
        }
        return false;
    }

    /// <summary>
    /// Focuses and selects the road shop object that belongs to the ground.
    /// </summary>
    static public bool RoadShop()
    {
        if (ManagerBase<DataManager>.Instance.IsOutdoor())
        {
            var roadShop = GameManager.Scene.GetGround().roadShop;
            GameManager.Scene.CameraController.SetLookAtTarget(roadShop.transform);
            ManagerBase<UIManager>.Instance.SelectTarget(roadShop.gameObject);
            return true;
        }
        return false;
    }
    /// <summary>
    /// Focuses and selects the post box, which comes from the ground decoration rather than from
    /// the ground itself.
    /// </summary>
    static public bool RoadShopPostBox()
    {
        if (ManagerBase<DataManager>.Instance.IsOutdoor())
        {
            var postBox = GameManager.Scene.GetGroundDeco().postBox;
            GameManager.Scene.CameraController.SetLookAtTarget(postBox.transform);
            ManagerBase<UIManager>.Instance.SelectTarget(postBox.gameObject);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Starts the player's fishing action at the fixed position T_Fishing.fishingPos, passing the
    /// camera controller along; nothing is selected.
    /// </summary>
    static public bool Fishing()
    {
        if (ManagerBase<DataManager>.Instance.IsOutdoor())
        {
            PlayerHelper.GetPlayer().DoFishing(GameManager.Scene.CameraController, T_Fishing.fishingPos);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Focuses and selects the slot building of type Dock.
    /// </summary>
    static public bool Raft()
    {
        if (ManagerBase<DataManager>.Instance.IsOutdoor())
        {
            var buildingCtrl = ManagerBase<BuildingManager>.Instance.FindSlotBuildingControllerByType(SlotBuildingType.Dock);
            GameManager.Scene.CameraController.SetLookAtTarget(buildingCtrl.GetGameObject().transform);
            ManagerBase<UIManager>.Instance.SelectTarget(buildingCtrl.GetGameObject());
            return true;
        }
        return false;
    }

    /// <summary>
    /// Focuses and selects the player's house building.
    /// </summary>
    static public bool House()
    {
        if (ManagerBase<DataManager>.Instance.IsOutdoor())
        {
            var houseCtrl = ManagerBase<BuildingManager>.Instance.FindHouseController();
            GameManager.Scene.CameraController.SetLookAtTarget(houseCtrl.GetGameObject().transform);
            ManagerBase<UIManager>.Instance.SelectTarget(houseCtrl.GetGameObject());
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same as UiSocial but on Social tab 3; it has no outdoor check and always returns true.
    /// </summary>
    static public bool UiSocialHelp()
    {
        ManagerBase<UIManager>.Instance.SetTabIndex(UITabs.Social, 3);
        ManagerBase<UIManager>.Instance.SetPanelOffset(Vector2.zero);
        var widget = ManagerBase<WidgetManager>.Instance.GetWidget<MainHUDWidget>("Main HUD Widget");
        widget.OnClickFriend();
        return true;
    }

    /// <summary>
    /// Focuses and selects the delivery pot of the ground.
    /// </summary>
    static public bool BoatOrder()
    {
        if (ManagerBase<DataManager>.Instance.IsOutdoor())
        {
            var deliveryPot = GameManager.Scene.GetGround().deliveryPot;
            GameManager.Scene.CameraController.SetLookAtTarget(deliveryPot.transform);
            ManagerBase<UIManager>.Instance.SelectTarget(deliveryPot.gameObject);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Scans the player's facilities, filtered to facilityRefID when it is positive (0 or less
    /// accepts any). Focuses the first one in Wait state that has a controller. Facilities in other
    /// states are skipped, so false means no matching facility is waiting.
    /// </summary>
    static public bool BuildFacility(int facilityRefID)
    {
        if (ManagerBase<DataManager>.Instance.IsOutdoor())
        {
            var facilities = ManagerBase<DataManager>.Instance.GetFacilityList();
            foreach (var pair in facilities)
            {
                var data = pair.Value;
                if (facilityRefID > 0 && data.FacilityRef.ID != facilityRefID) continue;

                if (data.FacilityState == FacilityState.Wait)
                {
                    var ctrl = ManagerBase<FacilityManager>.Instance.FindController(data.FacilityID);
                    if (ctrl != null)
                    {
                        GameManager.Scene.CameraController.SetLookAtTarget(ctrl.GetGameObject().transform);
                        ManagerBase<UIManager>.Instance.SelectTarget(ctrl.GetGameObject());
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Same filter as BuildFacility, but the first facility with a controller decides, whatever its
    /// state. A facility in Normal state gets the camera and a back arrow, with no selection; any
    /// other state is selected instead. The arrow widget is reused if one is already up, as in
    /// ShowArrowAtWarp.
    /// </summary>
    static public bool UseFacility(int facilityRefID)
    {
        if (ManagerBase<DataManager>.Instance.IsOutdoor())
        {
            var facilities = ManagerBase<DataManager>.Instance.GetFacilityList();
            foreach (var pair in facilities)
            {
                var data = pair.Value;
                if (facilityRefID > 0 && data.FacilityRef.ID != facilityRefID) continue;

                var ctrl = ManagerBase<FacilityManager>.Instance.FindController(data.FacilityID);
                if (ctrl != null)
                {
                    if (data.FacilityState == FacilityState.Normal)
                    {
                        GameManager.Scene.CameraController.SetLookAtTarget(ctrl.GetGameObject().transform);

                        var arrow = ManagerBase<WidgetManager>.Instance.GetWidget<ArrowWidget>("Touch Arrow Back Widget");
                        if (arrow == null) arrow = ManagerBase<WidgetManager>.Instance.ShowWidget("Touch Arrow Back Widget", ctrl.GetGameObject().transform) as ArrowWidget;
                        arrow.GetComponent<TFollowObject>().height = 0;
                        arrow.GetComponent<ArrowWidget>().timer = 3f;

                    }
                    else
                    {
                        GameManager.Scene.CameraController.SetLookAtTarget(ctrl.GetGameObject().transform);
                        ManagerBase<UIManager>.Instance.SelectTarget(ctrl.GetGameObject());
                    }
                    return true;
                }
            }
        }
        return false;
    }    

    /// <summary>
    /// Same filter and first-controller rule as UseFacility. A facility in Normal state is zoomed
    /// in at rate 2, and the move guide starts as a coroutine on GameMain rather than on a widget.
    /// Other states are just focused and selected.
    /// </summary>
    static public bool MoveFacility(int facilityRefID)
    {
        if (ManagerBase<DataManager>.Instance.IsOutdoor())
        {
            var facilities = ManagerBase<DataManager>.Instance.GetFacilityList();
            foreach (var pair in facilities)
            {
                var data = pair.Value;
                if (facilityRefID > 0 && data.FacilityRef.ID != facilityRefID) continue;

                var ctrl = ManagerBase<FacilityManager>.Instance.FindController(data.FacilityID);
                if (ctrl != null)
                {
                    if (data.FacilityState == FacilityState.Normal)
                    {
                        GameManager.Scene.CameraController.SetLookAtTarget(ctrl.GetGameObject().transform);
                        GameManager.Scene.CameraController.SetZoomRate(2f);

                        GameManager.GameMain.StartCoroutine(ShowArrowOnEdit(ctrl.GetGameObject()));
                    }
                    else
                    {
                        GameManager.Scene.CameraController.SetLookAtTarget(ctrl.GetGameObject().transform);
                        ManagerBase<UIManager>.Instance.SelectTarget(ctrl.GetGameObject());
                    }
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// First step of the move guide: points a surface arrow at the HUD's edit target, then checks
    /// every frame whether the UI state has become PlaceOutdoorSelect. When it has, the arrow is
    /// hidden and NextEditStep begins the drag step. Elapsed time is summed from Time.deltaTime;
    /// after 15 seconds without that state the coroutine ends and no further step runs.
    /// </summary>
    static public IEnumerator ShowArrowOnEdit(GameObject facilityObj)
    {
        MainHUDWidget hud = ManagerBase<WidgetManager>.Instance.GetWidget<MainHUDWidget>("Main HUD Widget");
        WidgetBase widget = ManagerBase<WidgetManager>.Instance.ShowWidget("Touch Arrow Surface Widget");
        widget.GetComponent<TFollowTransform>().target = hud.GetEditTarget();
        widget.GetComponent<ArrowWidget>().timer = 3;

        float timer = 0f;
        while (timer < 15)
        {
            UIState state = ManagerBase<UIManager>.Instance.GetCurrentState();
            if (state == UIState.PlaceOutdoorSelect)
            {
                ManagerBase<WidgetManager>.Instance.HideWidget("Touch Arrow Surface Widget");

                NextEditStep(facilityObj);
                yield break;
            }
            timer += Time.deltaTime;

            yield return null;
        }

        yield break;
    }

    /// <summary>
    /// Second step: refocuses the camera on the facility and shows, or reuses, the finger widget in
    /// drag mode aimed at it. Then starts WaitArrowTime on GameMain, which hides the finger once
    /// that facility is picked up.
    /// </summary>
    static public void NextEditStep(GameObject facilityObj)
    {
        GameManager.Scene.CameraController.SetLookAtTarget(facilityObj.transform);

        FingerWidget widget = ManagerBase<WidgetManager>.Instance.GetWidget<FingerWidget>("Finger Widget");
        if (widget == null)    widget = ManagerBase<WidgetManager>.Instance.ShowWidget("Finger Widget").GetComponent<FingerWidget>();
        widget.dragMode = true;
        widget.target = facilityObj.transform;

        GameManager.GameMain.StartCoroutine(WaitArrowTime(facilityObj));
    }

    /// <summary>
    /// Runs only while the finger widget is active, so hiding it elsewhere also ends this loop.
    /// Every 0.1 seconds it checks two things: that the UI state is the outdoor placement select
    /// state, and that its target is a FacilityController for this exact game object. Then the
    /// finger is hidden. Picking up any other object leaves the finger shown.
    /// </summary>
    static public IEnumerator WaitArrowTime(GameObject facilityObj)
    {
        while (ManagerBase<WidgetManager>.Instance.IsWidgetActive("Finger Widget"))
        {
            var state = ManagerBase<UIManager>.Instance.GetUIStateBase();
            if (state as UIStatePlaceOutdoorSelect == null)
            {
                yield return new WaitForSeconds(0.1f); continue;
            }

            var placeState = state as UIStatePlaceOutdoorSelect;
            if (placeState.GetTargetCtrl() == null)
            {
                yield return new WaitForSeconds(0.1f); continue;
            }

            FacilityController obj = placeState.GetTargetCtrl() as FacilityController;
            if (obj != null && obj.GetGameObject() == facilityObj)
            {
                ManagerBase<WidgetManager>.Instance.HideWidget("Finger Widget");
                yield break;
            }
            yield return new WaitForSeconds(0.1f);
        }
    }    

    /// <summary>
    /// Same filter as BuildFacility; focuses and selects the first matching facility that has a
    /// controller, in any state.
    /// </summary>
    static public bool Facility(int facilityRefID)
    {
        if (ManagerBase<DataManager>.Instance.IsOutdoor())
        {
            var facilities = ManagerBase<DataManager>.Instance.GetFacilityList();
            foreach (var pair in facilities)
            {
                var data = pair.Value;
                if (facilityRefID > 0 && data.FacilityRef.ID != facilityRefID) continue;

                var ctrl = ManagerBase<FacilityManager>.Instance.FindController(data.FacilityID);
                if (ctrl != null)
                {
                    GameManager.Scene.CameraController.SetLookAtTarget(ctrl.GetGameObject().transform);
                    ManagerBase<UIManager>.Instance.SelectTarget(ctrl.GetGameObject());
                    return true;
                }
            }
        }
        return false;
    }    

    /// <summary>
    /// Same flow as UiFactory on the facility category, except the arrow is started only for a
    /// positive facilityRefID.
    /// </summary>
    static public bool UiFacility(int facilityRefID)
    {
        if (ManagerBase<DataManager>.Instance.IsOutdoor())
        {
            ManagerBase<UIManager>.Instance.SetTabIndex(UITabs.Props, (int)FieldBuildingType.Facility);
            ManagerBase<UIManager>.Instance.SetPanelOffset(Vector2.zero);

            var widget = ManagerBase<WidgetManager>.Instance.GetWidget<MainHUDWidget>("Main HUD Widget");
            widget.OnToggleMenu(widget.GetFieldDecoTarget().gameObject);

            if (facilityRefID > 0)
            {
                widget.StopCoroutine("ShowArrowOnShopMenu");
                widget.StartCoroutine(ShowArrowOnShopMenu(facilityRefID));
            }
            GameManager.Scene.CameraController.SetLookAtTarget(buildingCameraPos);

            return true;
        }
        return false;
    }

	/// <summary>
	/// Called by Stuff with a controller it already found. Returns false for a null controller or
	/// indoors; otherwise focuses and selects it.
	/// </summary>
	static public bool Shellfish(ShellfishController ctrl)
	{
		if( ctrl == null )
			return false;
		if (ManagerBase<DataManager>.Instance.IsOutdoor())
        {
			GameManager.Scene.CameraController.SetLookAtTarget(ctrl.GetGameObject().transform);
            ManagerBase<UIManager>.Instance.SelectTarget(ctrl.GetGameObject());
            return true;
        }
		return false;
	}
}
