/*
 * Holds one NPC's saved state and its current movement order, tying together the blueprint row,
 * the live NPC object and a shared waypoint pool. The constructor builds the appearance from the
 * blueprint. UpdatePositionFromSpawnLoc checks whether the spawn location suits the current scene,
 * then turns its target into a logical position. The Set...Mode methods turn a target into
 * movement fields, usually after ClearMove wipes the previous order. A path taken from the pool is
 * kept in allocatedWaypoints and returned before another is taken. SetPosition also resets the
 * path to that single point, so code that builds a longer path sets the position first.
 */
using System.Collections.Generic;
using BehaviorTree;
using Reactive;
using QuavaRix;
using QuavaRix.Blueprint;
using UnityEngine;

public class NpcData
{
    public InstanceID id;

    /// <summary>
    /// Blueprint row that supplies the gender, colours and equipment used by the constructor.
    /// </summary>
    public Npc npcRef;

    /// <summary>
    /// Live scene object for this NPC. It can be null or inactive, and UpdatePosBack checks for
    /// both.
    /// </summary>
    public NPC npc;

    public CharacterAppearenceData appearence = new CharacterAppearenceData();

    private AgentLocation _spawnLoc;
    /// <summary>
    /// True whenever a non-null spawn location was last assigned, and false after null is assigned.
    /// No method in this class resets it otherwise.
    /// </summary>
    public bool spawnLocDirty = false;
    public AgentLocation spawnLoc {
        get {
            return _spawnLoc;
        }
        set {
            _spawnLoc = value;
            spawnLocDirty = (value != null) ? true : false;
        }
    }

    /// <summary>
    /// Path taken from the WaypointPool. ReleaseWaypoints hands it back by its waypointID before a
    /// different path is taken.
    /// </summary>
    public Waypoints allocatedWaypoints = null;
    
    /// <summary>
    /// Logical position: x and y in logic space, plus height, angle, interior and direction.
    /// </summary>
    public LocalPosition pos = new LocalPosition();

    //NPCController part
    //Move
    public List<Vector3> waypoints = new List<Vector3>();
    public float standRange;
    public bool run;
    public bool lookAtPlayer;
    public bool stepAwayFromPlayer;
    public CharacterBase.MoveType moveType;
    public CharacterBase.WaypointPlayMode waypointPlayMode;
    public float followRange;
    public PhysicalObject followTarget;
    public bool spokeGreeting;
    /// <summary>
    /// Fixed at 0.3 for every NPC.
    /// </summary>
    public float waypointSpeed {
        get {
            return 0.3f;
        }
    }
    
    private NpcData() { }

    /// <summary>
    /// Initialize runs before any appearance field is set. Then gender and hair and skin colours
    /// are applied, followed by the seven equipment slots in a fixed order.
    /// </summary>
    public NpcData(InstanceID id, Npc npcRef)
    {
        this.id = id;
        this.npcRef = npcRef;
        appearence.Initialize();
        appearence.Gender = npcRef.Gender;
        appearence.SetHairColor(npcRef.HairColorID);
        appearence.SetSkinColor(npcRef.SkinColorID);
        appearence.SetEquipment(npcRef.Hair);
        appearence.SetEquipment(npcRef.Face);
        appearence.SetEquipment(npcRef.Body);
        appearence.SetEquipment(npcRef.HeadAcc);
        appearence.SetEquipment(npcRef.BodyAcc);
        appearence.SetEquipment(npcRef.RightHand);
        appearence.SetEquipment(npcRef.LeftHand);
    }

    /// <summary>
    /// The list is always cleared first, so a null or empty input leaves no path. With
    /// connectStartPos, the current position is put first. For example, pos (3,4) and input [A,B]
    /// give [(3,4,0),A,B], because the Vector2 widens with z = 0.
    /// </summary>
    public void SetWaypoints(List<Vector3> waypoints, bool connectStartPos)
    {
        this.waypoints.Clear();
        if (waypoints != null && waypoints.Count >= 1)
        {
            if (connectStartPos)
            {
                this.waypoints.Add(new Vector2(pos.x, pos.y));
            }
            this.waypoints.AddRange(waypoints);
        }
    }

    /// <summary>
    /// Replaces the whole path with one point.
    /// </summary>
    public void SetWaypoint(Vector3 point)
    {
        waypoints.Clear();
        waypoints.Add(point);
    }

    /// <summary>
    /// The final SetWaypoint replaces any existing path with this single point, with z = 0.
    /// interiorID and direction are left untouched, so the spawn helpers set them separately.
    /// </summary>
    public void SetPosition(Vector2 pos, float height, float angle)
    {
        this.pos.x = pos.x;
        this.pos.y = pos.y;
        this.pos.height = height;
        this.pos.angle = angle;

        SetWaypoint(pos);
    }

    /// <summary>
    /// Update pos from current npc obj position data,
    /// in this way, changes that made during working progress would be recorded with this method called before Save()
    /// </summary>
    public void UpdatePosBack()
    {
        // With no live object, or an inactive one, the stored position is kept as it is.
        if (npc == null || !npc.gameObject.activeSelf)
            return;

        SetPosition(npc.currentPosition, npc.currentHeight, npc.currentAngle);
    }

    /// <summary>
    /// Requires spawnLoc to be set, since it is read without a null check. An indoor location in a
    /// house, aquarium, beauty shop or craft shop interior always passes the scene check. Other
    /// interiors pass only when the current world interior's Shop row has the same ShopType as the
    /// target's. An outdoor location needs the current scene to be outdoor. Returns false when the
    /// scene check fails, and for Npc and Door targets. Building targets return true without
    /// moving.
    /// </summary>
    public bool UpdatePositionFromSpawnLoc(WaypointPool waypointPool)
    {
        bool canSpawn = true;
        if (spawnLoc.indoor)
        {
            if (spawnLoc.interiorID.idType != IdentifierType.HouseInterior &&
                spawnLoc.interiorID.idType != IdentifierType.AquariumInterior &&
                spawnLoc.interiorID.idType != IdentifierType.BeautyShopInterior &&
                spawnLoc.interiorID.idType != IdentifierType.CraftShopInterior)
            {
                // The current world interior id is used directly as a key into the Shop table.
                var worldInteriorId = (int)ManagerBase<DataManager>.Instance.GetWorldScene().InteriorID.id;
                var worldShopRef = BlueprintStorage.Instance.Tables.Shop[worldInteriorId];
                var targetShopRef = BlueprintStorage.Instance.Tables.Shop[(int)spawnLoc.interiorID.id];
                // Any shop of the same type is accepted, not just the exact interior. For example,
                // two different shops of one type both pass.
                if (worldShopRef == null || worldShopRef.ShopType != targetShopRef.ShopType)
                {
                    canSpawn = false;
                }
            }
        } else
        {
            if (!ManagerBase<DataManager>.Instance.IsOutdoor())
            {
                canSpawn = false;
            }
        }

        if (canSpawn)
        {
            // Runs before the target is resolved, so the movement order is cleared even when
            // resolution then returns false.
            ClearMove();

            switch (spawnLoc.targetPos.targetType)
            {
                case Targets.Pos:
                    return UpdateSpawnPosFromTargetPos(spawnLoc.targetPos as TargetPos);
                case Targets.Grid:
                    return UpdateSpawnPosFromTargetGrid(spawnLoc.targetPos as TargetGrid);
                case Targets.SpawnPoint:
                    return UpdateSpawnPosFromTargetSpawnPoint(spawnLoc.targetPos as TargetSpawnPoint);
                case Targets.Waypoint:
                    return UpdateSpawnPosFromTargetWaypoint(spawnLoc.targetPos as TargetWaypoint, waypointPool);
                case Targets.Player:
                    return UpdateSpawnPosFromTargetPlayer(spawnLoc.targetPos as TargetPlayer);
                case Targets.Npc: //not support here yet: TargetNpc
                    break;
                case Targets.Object:
                    return UpdateSpawnPosFromTargetObject(spawnLoc.targetPos as TargetObject);
                case Targets.Building: //not support here yet: TargetHouse
                    return UpdateSpawnPosFromTargetBuilding(spawnLoc.targetPos as TargetBuilding);
                case Targets.Room:
                    return UpdateSpawnPosFromTargetRoom(spawnLoc.targetPos as TargetRoom);
                case Targets.Door: //not support here yet: TargetDoor
                    break;
            }
        }

        return false;
    }

    /// <summary>
    /// Raycasts onto the ground mask at the target's logic point, then converts the hit back to
    /// logic space, so x and y follow the ground hit. Height comes from the hit's y. The angle is
    /// kept. SetPosition is not used, so the path left by ClearMove stays empty.
    /// </summary>
    private bool UpdateSpawnPosFromTargetPos(TargetPos target)
    {
        Vector3 physicPos = MathFunctions.GetRayCastPhysicPosByLogicPos(ManagerBase<DataManager>.Instance.IsOutdoor(), new Vector2(target.x, target.y), LayerDef.maskForGroundHeight);
        Vector2 logicPos = MathFunctions.GetLogicPosByPhysicPos(ManagerBase<DataManager>.Instance.IsOutdoor(), physicPos);
        pos.x = logicPos.x;
        pos.y = logicPos.y;
        pos.height = physicPos.y;
        pos.interiorID = ManagerBase<DataManager>.Instance.GetWorldScene().InteriorID;
        pos.direction = Direction.Undefined;
        return true;
    }

    private bool UpdateSpawnPosFromTargetGrid(TargetGrid target)
    {
        // The grid cell is first turned into a logic point. From there it is handled like a
        // position target.
        Vector3 physicPos = MathFunctions.GetRayCastPhysicPosByLogicPos(ManagerBase<DataManager>.Instance.IsOutdoor(), MathFunctions.GetLogicPosByGridPos(new GridPos(target.x, target.y)), LayerDef.maskForGroundHeight);
        Vector2 logicPos = MathFunctions.GetLogicPosByPhysicPos(ManagerBase<DataManager>.Instance.IsOutdoor(), physicPos);
        pos.x = logicPos.x;
        pos.y = logicPos.y;
        pos.height = physicPos.y;
        pos.interiorID = ManagerBase<DataManager>.Instance.GetWorldScene().InteriorID;
        pos.direction = Direction.Undefined;
        return true;
    }

    private bool UpdateSpawnPosFromTargetSpawnPoint(TargetSpawnPoint target)
    {
        // Returns false with pos unchanged when no spawn point by that name is found. The angle
        // found is not used.
        if (!SceneHelper.FindSpawnPoint(target.name, out var physicPos, out var angle))
        {
            return false;
        }

        Vector2 logicPos = MathFunctions.GetLogicPosByPhysicPos(ManagerBase<DataManager>.Instance.IsOutdoor(), physicPos);
        pos.x = logicPos.x;
        pos.y = logicPos.y;
        pos.height = physicPos.y;
        pos.interiorID = ManagerBase<DataManager>.Instance.GetWorldScene().InteriorID;
        pos.direction = Direction.Undefined;
        return true;
    }

    private void ReleaseWaypoints(WaypointPool waypointPool)
    {
        if (allocatedWaypoints != null)
        {
            waypointPool.Release(allocatedWaypoints.waypointID);
            allocatedWaypoints = null;
        }
    }

    /// <summary>
    /// Any held path is released first, so the pool can hand it out again. An id of 0 picks a
    /// random path from the group. Any other id asks for that specific path. Both are filtered by
    /// the world interior and the town level. On success the NPC starts at the path's first point,
    /// one unit above the ground height, at angle 0. Its path becomes that single point, because
    /// SetPosition resets it.
    /// </summary>
    private bool UpdateSpawnPosFromTargetWaypoint(TargetWaypoint target, WaypointPool waypointPool)
    {
        bool result = false;
        Waypoints paths = null;
        ReleaseWaypoints(waypointPool);
        if (target.id == 0)
        {
            result = waypointPool.GetRandom(ManagerBase<DataManager>.Instance.GetWorldScene().InteriorRefID, new List<string>() { target.group }, ManagerBase<DataManager>.Instance.GetTown().Level, true, out paths);
            if (!result)
            {
                DCon.LogError("[NPC:" + npcRef.L10N().ExtName + "] Path not found: GroupID=" + target.group);
            }
        } else
        {
            result = waypointPool.Get(ManagerBase<DataManager>.Instance.GetWorldScene().InteriorRefID, new List<string>() { target.group }, ManagerBase<DataManager>.Instance.GetTown().Level, target.id, out paths);
            if (!result)
            {
                DCon.LogError("[NPC:" + npcRef.L10N().ExtName + "] Path not found: GroupID=" + target.group + " ID=" + target.id);
            }
        }
        if (result)
        {
            allocatedWaypoints = paths;
            Vector2 logicPos = new Vector2(paths.data[0].x, paths.data[0].y);
            float height = MathFunctions.GetRaycastHeightByLogicPos(ManagerBase<DataManager>.Instance.IsOutdoor(), logicPos, LayerDef.maskForGroundHeight);
            // Set before SetPosition, which does not touch interiorID or direction.
            pos.interiorID = ManagerBase<DataManager>.Instance.GetWorldScene().InteriorID;
            pos.direction = Direction.Undefined;
            SetPosition(logicPos, height + 1f, 0);
        }
        return result;
    }

    private bool UpdateSpawnPosFromTargetPlayer(TargetPlayer target)
    {
        PlayerCharacter playerCharacter = ManagerBase<AvatarManager>.Instance.GetPlayerCharacter();
        // The result of the search is not checked, so this target always reports success.
        SceneHelper.FindEmptyPositionAroundActor(playerCharacter, 2f, 4, out var logicPos, out var physicHeight, out var angle);
        pos.interiorID = ManagerBase<DataManager>.Instance.GetWorldScene().InteriorID;
        pos.direction = Direction.Undefined;
        SetPosition(logicPos, physicHeight, angle);
        return true;
    }

    /// <summary>
    /// If the object reference does not resolve, the helper returns Vector3.zero and the NPC is
    /// placed at that converted point. The angle is always 0.
    /// </summary>
    private bool UpdateSpawnPosFromTargetObject(TargetObject target)
    {
        Vector2 logicPos;
        float physicHeight, angle = 0;
        Vector3 physicPos = GetPhysicPosFromTargetObject(target);
        logicPos = MathFunctions.GetLogicPosByPhysicPos(ManagerBase<DataManager>.Instance.IsOutdoor(), physicPos);
        physicHeight = MathFunctions.GetWorldHeightByPhysicPos(ManagerBase<DataManager>.Instance.IsOutdoor(), physicPos);
        pos.interiorID = ManagerBase<DataManager>.Instance.GetWorldScene().InteriorID;
        pos.direction = Direction.Undefined;
        SetPosition(logicPos, physicHeight, angle);
        return true;
    }

    private bool UpdateSpawnPosFromTargetBuilding(TargetBuilding target)
    {
        return true;
    }

    private bool UpdateSpawnPosFromTargetRoom(TargetRoom target)
    {
        // Puts the NPC at the logical origin with height 0 and angle 0 inside the current
        // interior.
        Vector2 logicPos;    // logic X and Y
        float physicHeight = 0, angle = 0;

        logicPos = Vector3.zero;
        pos.interiorID = ManagerBase<DataManager>.Instance.GetWorldScene().InteriorID;
        pos.direction = Direction.Undefined;
        SetPosition(logicPos, physicHeight, angle);
        return true;
    }

    /// <summary>
    /// Clears the previous order first, then sets a fixed, non-moving stance with the given
    /// player-facing options.
    /// </summary>
    public void SetStandMode(bool lookAtPlayer, bool stepAwayFromPlayer, float standRange)
    {
        ClearMove();
        moveType = CharacterBase.MoveType.Fixed;
        this.lookAtPlayer = lookAtPlayer;
        this.stepAwayFromPlayer = stepAwayFromPlayer;
        this.standRange = standRange;
    }

    /// <summary>
    /// Resolves objectRef through its SharedVariable to a GameObject. If there is none, it returns
    /// Vector3.zero. Any offset is added in logic space and then raycast back onto the ground. For
    /// example, offsetX 1 shifts the logic point one unit in x before a new ground hit is taken.
    /// </summary>
    private Vector3 GetPhysicPosFromTargetObject(TargetObject target)
    {
        Vector3 physicPos = Vector3.zero;    //physical X, Y and Z
        GameObject targetObject = null;
        if (target.objectRef != null)
        {
            var component = (target.objectRef as  SharedVariable).GetReference() as GameObjectVariable;
            targetObject = component.GameObject;
        }

        if (targetObject != null)
        {
            // A positive distance places the NPC short of the object, on an approach point,
            // instead of on top of it; before the NPC object exists the approach is taken from the
            // object itself.
            if (target.distance > 0)
            {
                physicPos = SceneHelper.GetApproachPos(npc != null ? npc.gameObject : targetObject, targetObject, target.distance);
            }
            else
            {
                physicPos = targetObject.transform.position;
            }
            if (target.offsetX != 0 || target.offsetY != 0)
            {
                Vector2 logicPos = MathFunctions.GetLogicPosByPhysicPos(ManagerBase<DataManager>.Instance.IsOutdoor(), physicPos);
                logicPos.x += target.offsetX;
                logicPos.y += target.offsetY;
                physicPos = MathFunctions.GetRayCastPhysicPosByLogicPos(ManagerBase<DataManager>.Instance.IsOutdoor(), logicPos, LayerDef.maskForGroundHeight);
            }
        }
        return physicPos;
    }

    /// <summary>
    /// Leaves run, standRange, waypointPlayMode and spokeGreeting as they were. Callers set these
    /// themselves when needed.
    /// </summary>
    private void ClearMove()
    {
        moveType = CharacterBase.MoveType.Undefined;
        waypoints.Clear();
        followRange = 0;
        followTarget = null;
        lookAtPlayer = false;
        stepAwayFromPlayer = false;
    }

    /// <summary>
    /// The resolved destination goes to the caller through targetPhysicPos and is not stored in
    /// waypoints. An unsupported target type logs an error and returns. In that case
    /// targetPhysicPos is zero and moveType stays Undefined, because ClearMove has already run.
    /// </summary>
    public void SetMoveToMode(bool run, bool lookAtPlayer, TargetBase target, out Vector3 targetPhysicPos)
    {
        ClearMove();
        targetPhysicPos = Vector3.zero;
        switch (target.targetType)
        {
            case Targets.Pos:
                var posTarget = target as TargetPos;
                targetPhysicPos = MathFunctions.GetRayCastPhysicPosByLogicPos(ManagerBase<DataManager>.Instance.IsOutdoor(), new Vector2(posTarget.x, posTarget.y), LayerDef.maskForGroundHeight);
                break;
            case Targets.Grid:
                var gridTarget = target as TargetGrid;
                targetPhysicPos = MathFunctions.GetRayCastPhysicPosByLogicPos(ManagerBase<DataManager>.Instance.IsOutdoor(), MathFunctions.GetLogicPosByGridPos(new GridPos(gridTarget.x, gridTarget.y)), LayerDef.maskForGroundHeight);
                break;
            case Targets.Object:
                targetPhysicPos = GetPhysicPosFromTargetObject(target as TargetObject);
                break;
            case Targets.Player:
                // The destination is a point 1.5 units from the player, not the player's own
                // position.
                targetPhysicPos = NTAgentHelper.GetPosNearPlayer(1.5f);
                break;
            case Targets.Waypoint:
                var waypointTarget = target as TargetWaypoint;
                // Here the waypoint id is passed to the NPC manager's outdoor spawn lookup, not to
                // the waypoint pool.
                targetPhysicPos = ManagerBase<NPCManager>.Instance.GetOutdoorSpawnLoc(waypointTarget.id);
                break;
            default:
                DCon.LogError("Not implemented!");
                return;
        }
        
        moveType = CharacterBase.MoveType.Fixed;
        this.run = run;
        this.lookAtPlayer = lookAtPlayer;
    }

    /// <summary>
    /// Only waypoint targets are handled. Any other type returns before ClearMove, so the previous
    /// order stays in place. With a group, the held path is reused when the pool confirms it
    /// belongs to that group and id. Otherwise the held path is released, and a random path (id 0)
    /// or a specific path is taken. With no group, the path allocated earlier, for example at
    /// spawn, is required. On any failure, moveType is left Undefined.
    /// </summary>
    public void SetMoveAlongMode(CharacterBase.WaypointPlayMode playMode, bool connectStartPos, TargetBase target, WaypointPool waypointPool)
    {
        TargetWaypoint targetWaypoint = null;
        switch (target.targetType)
        {
            case Targets.Waypoint:
                targetWaypoint = target as TargetWaypoint;
                break;
            default:
                DCon.LogError("Not implemented!");
                return;
        }

        bool result = false;
        Waypoints paths = null;
        if (!string.IsNullOrEmpty(targetWaypoint.group))
        {
            var interiorId = ManagerBase<DataManager>.Instance.GetWorldScene().InteriorRefID;
            var groups = new List<string>() { targetWaypoint.group };
            if (allocatedWaypoints != null && waypointPool.IsWaypointInGroup(allocatedWaypoints.waypointID, interiorId, groups, targetWaypoint.id))
            {
                paths = allocatedWaypoints;
                result = true;
            } else
            {
                ReleaseWaypoints(waypointPool);
            }

            ClearMove();
            if (!result)
            {
                if (targetWaypoint.id == 0)
                {
                    result = waypointPool.GetRandom(interiorId, groups, ManagerBase<DataManager>.Instance.GetTown().Level, true, out paths);
                    if (!result)
                    {
                        DCon.LogError("[NPC:" + npcRef.L10N().ExtName + "] Path not found: GroupID=" + targetWaypoint.group);
                    }
                }
                else
                {
                    result = waypointPool.Get(interiorId, groups, ManagerBase<DataManager>.Instance.GetTown().Level, targetWaypoint.id, out paths);
                    if (!result)
                    {
                        DCon.LogError("[NPC:" + npcRef.L10N().ExtName + "] Path not found: GroupID=" + targetWaypoint.group + " ID=" + targetWaypoint.id);
                    }
                }
            }
        } else
        {
            ClearMove();
            if (allocatedWaypoints != null)
            {
                result = true;
                paths = allocatedWaypoints;
            } else
            {
                DCon.LogError("[NPC:" + npcRef.L10N().ExtName + "] No preallocated path");
            }
        }

        if (result)
        {
            moveType = CharacterBase.MoveType.Waypoint;
            allocatedWaypoints = paths;
            waypointPlayMode = playMode;
            if (connectStartPos)
            {
                // The live position is read back first, so the start point that SetWaypoints puts
                // first is the current one. SetPosition's one-point path is then replaced by the
                // full path.
                UpdatePosBack();
            }
            SetWaypoints(allocatedWaypoints.data, connectStartPos);
        }
    }

    /// <summary>
    /// Clears the previous order first. For a Building target, the house controller's
    /// PhysicalObject is followed. An Object target sets Follow mode with followTarget left null.
    /// Unsupported types return with moveType Undefined.
    /// </summary>
    public void SetFollowMode(bool run, TargetBase target)
    {
        ClearMove();

        PhysicalObject targetObject = null;
        switch (target.targetType)
        {
            case Targets.Player:
                targetObject = ManagerBase<AvatarManager>.Instance.GetPlayerCharacter();
                break;
            case Targets.Building:
                targetObject = ManagerBase<BuildingManager>.Instance.FindHouseController().GetGameObject().GetComponent<PhysicalObject>();
                break;
            case Targets.Object:
                break;
            default:
                DCon.LogError("Not implemented!");
                return;
        }
        
        moveType = CharacterBase.MoveType.Follow;
        this.run = run;
        followTarget = targetObject;
    }
}
