/*
 * Spreads deferred resource loads over frames. Callers queue IResourceLoadable objects along with
 * their target GameObject. Each Update first completes pending async operations, and only once
 * none remain does it pick queued entries by camera distance, by visibility, or by a wider
 * distance at a throttled rate, then invokes their load callbacks. Entries whose target has been
 * destroyed are gathered separately and dropped without loading. The manager does nothing until
 * Activate is called, and UnloadGame makes it inactive again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ResourceManager : ManagerBase<ResourceManager>, IUpdatable
{
    /// <summary>
    /// Initial capacity passed to the wait list. The two stack sizes cap how many entries one
    /// culling pass can collect.
    /// </summary>
    private const int WaitBufferSize = 1000;
    private const int CullingStackSize = 100;
    private const int OrphanStackSize = 100;

    /// <summary>
    /// Distances are in world units and are compared squared: 5 gives 25 and 10 gives 100.
    /// </summary>
    private const int MinCullingDistance = 5;
    private const int MaxCullingDistance = 10;
    private const int FarCullingDistance = 25;

    /// <summary>
    /// Per-frame load limit: the maximum when the camera is idle, the minimum otherwise.
    /// </summary>
    private const int MinResourceCountPerFrame = 1;
    private const int MaxResourceCountPerFrame = 20;

    /// <summary>
    /// None makes AddToScheduler load at once instead of queuing.
    /// </summary>
    public enum SchedulePolicy
    {
        Default,
        None,
    }

    public struct ScheduledData
    {
        public GameObject target;
        public Transform targetTransform;
        public TraitVisibility traitVisible;
        public PhysicalObject physicalObject;
        public object userData;
    }

    /// <summary>
    /// Pending loads keyed by loadable. The same key can appear more than once, which is why the
    /// removal paths loop.
    /// </summary>
    private KVList<IResourceLoadable, ScheduledData> schedWaits = new KVList<IResourceLoadable, ScheduledData>(WaitBufferSize);
    /// <summary>
    /// Entries picked by the current culling pass. They are filled and emptied within the same
    /// Update call.
    /// </summary>
    private KeyValuePair<IResourceLoadable, ScheduledData>[] cullingStack = new KeyValuePair<IResourceLoadable, ScheduledData>[CullingStackSize];
    private KeyValuePair<IResourceLoadable, ScheduledData>[] orphanStack = new KeyValuePair<IResourceLoadable, ScheduledData>[OrphanStackSize];
    private int cullingStackCount = 0;
    private int orphanStackCount = 0;
    private int resourceCountPerFrame = 0;
    /// <summary>
    /// Radius of the current near-distance pass. It grows by 5 up to 10 while nothing is found, and
    /// goes back to 5 when the queue is empty.
    /// </summary>
    private int cullingDistance = MinCullingDistance;
    /// <summary>
    /// Real time of the last wide-radius pass, used to space those passes at least 0.2 seconds
    /// apart.
    /// </summary>
    private float culledFarDistByCameraAt = 0f;
    /// <summary>
    /// Seconds left before the next pass of each kind may run. They are set to 1 after a pass that
    /// finds nothing.
    /// </summary>
    private float distanceCullIdleTime = 0f;
    private float visibilityCullIdleTime = 0f;
    private bool active = false;
    private bool paused = false;

    public void Activate()
    {
        this.active = true;
    }

    /// <summary>
    /// Ignored while inactive. The target must be non-null, since its transform and PhysicalObject
    /// are cached here for later culling.
    /// </summary>
    public void AddToScheduler(IResourceLoadable resourceLoadable, GameObject target, TraitVisibility traitVisible, object userData, SchedulePolicy schedPolicy)
    {
        if (!this.active)
            return;

        if (schedPolicy == SchedulePolicy.None)
            resourceLoadable.OnLoadScheduledResource(userData);
        else
            schedWaits.Add(resourceLoadable, new ScheduledData() { target = target, targetTransform = target.transform, traitVisible = traitVisible, physicalObject = target.GetComponent<PhysicalObject>(), userData = userData });

        // Restarts the frame countdown that Update waits out before processing the queue.
        delayLoadDelayFrameCount = DelayLoadDelayFrames;
    }

    /// <summary>
    /// Clearing cullingStackCount drops any entries already collected, so a removed loadable is
    /// never loaded from the culling stack.
    /// </summary>
    public void RemoveFromScheduler(IResourceLoadable resoureLoadable)
    {
        // NOTE : a same object can be added to the list several times by duplicated 'AddToScheduler' requests.
        //        must remove all.
        while (schedWaits.Remove(resoureLoadable))
            ;
        cullingStackCount = 0;
    }

    /// <summary>
    /// Resets the queue, both stacks and the async list, but leaves the active flag as it is.
    /// </summary>
    private void Clear()
    {
        schedWaits.Clear();
        cullingStackCount = 0;
        orphanStackCount = 0;
        asyncWaitList.Clear();
    }

    public override void UnloadTown()
    {
        Clear();
    }

    /// <summary>
    /// Unlike UnloadTown, this also deactivates the manager, so later adds are ignored until
    /// Activate is called again.
    /// </summary>
    public override void UnloadGame()
    {
        Clear();
        this.active = false;
    }

    public void Pause()
    {
        this.paused = true;
    }

    public void Resume()
    {
        this.paused = false;
    }

    public void Update()
    {
        // No work happens while the town scene is unactivated or deactivating.
        switch (GameManager.CurrentTownScenePhase)
        {
            case TownScenePhase.Unactivated:
            case TownScenePhase.Unactivating:
                return;
        }

        if (!this.active) return;
        if (this.paused) return;

        // While any async operation is still pending, scheduled loads wait, even when no operation
        // finished this frame.
        if (ProcessAsyncWaitList()) return;
        if (asyncWaitList.Count > 0) return;

        if (schedWaits.Count == 0) return;

        if (delayLoadDelayFrameCount > 0)
        {
            --delayLoadDelayFrameCount;
            return;
        }

        CameraController cameraController = GameManager.Scene.CameraController;
        // An idle camera lets up to 20 loads run per frame, while a moving camera allows only 1.
        resourceCountPerFrame = (cameraController != null && cameraController.isIdle) ? MaxResourceCountPerFrame : MinResourceCountPerFrame;

        // The idle timers count down in real time and are clamped at zero.
        distanceCullIdleTime = Mathf.Max(distanceCullIdleTime - RealTime.deltaTime, 0);
        visibilityCullIdleTime = Mathf.Max(visibilityCullIdleTime - RealTime.deltaTime, 0);

        // Only one of the three passes runs per frame, in this priority: near distance, then
        // visibility, then the throttled wide radius.
        if (cameraController != null && distanceCullIdleTime <= Mathf.Epsilon)
        {
            // Reads the camera controller, which the condition above has checked for null.
            CullByDistance(cameraController.GetLookAtPos());
            if (cullingStackCount > 0)
                ProcessCulledResource();
            else
                distanceCullIdleTime = 1;
        }
        else if (visibilityCullIdleTime <= Mathf.Epsilon)
        {
            CullByVisiblity();
            if (cullingStackCount > 0)
                ProcessCulledResource();
            else
                visibilityCullIdleTime = 1;
        }
        else if (cameraController != null && culledFarDistByCameraAt + 0.2f < Time.realtimeSinceStartup)
        {
            // Temporarily widens the radius to 25, which is 625 squared, and restores the current
            // radius after the pass.
            var share = cullingDistance;
            cullingDistance = FarCullingDistance;
            CullByDistance(cameraController.GetLookAtPos());
            cullingDistance = share;
            if (cullingStackCount > 0)
                ProcessCulledResource();
            culledFarDistByCameraAt = Time.realtimeSinceStartup;
        }

        // Orphans gathered by any pass this frame are dropped after the loads.
        if (orphanStackCount > 0)
            ProcessOrphanedResource();
    }

    /// <summary>
    /// Visibility is taken from the TraitVisibility when one is given. Otherwise it comes from
    /// IsVisible on a CharacterBase, and any other object counts as not visible.
    /// </summary>
    private void CullByVisiblity()
    {
        // visibility culling
        for (int i = 0; i < schedWaits.Count; ++i)
        {
            KeyValuePair<IResourceLoadable, ScheduledData> pair = schedWaits[i];
            // Destroyed targets test equal to null under Unity's object comparison. Up to 100 of
            // them are collected per pass, and the rest wait for a later frame.
            if (pair.Value.target == null)
            {
                if (orphanStackCount < OrphanStackSize)
                {
                    orphanStack[orphanStackCount] = pair;
                    orphanStackCount++;
                }
                continue;
            }

            bool visible = false;
            if (pair.Value.traitVisible != null)
                visible = pair.Value.traitVisible.isVisible;
            else if (pair.Value.traitVisible == null)
            {
                // pseudo visibility check for character
                CharacterBase character = pair.Value.physicalObject as CharacterBase;
                visible = (character != null) && character.IsVisible();
            }

            if (visible)
            {
                cullingStack[cullingStackCount] = pair;
                cullingStackCount++;

                // Stops at the per-frame limit, for example after one entry while the camera
                // moves.
                if (cullingStackCount >= resourceCountPerFrame || cullingStackCount >= CullingStackSize)
                    break;
            }
        }
    }

    /// <summary>
    /// Picks active entries that are within the radius and in the same indoor or outdoor state as
    /// the current world scene.
    /// </summary>
    private void CullByDistance(Vector3 position)
    {
        // distance culling
        bool outside = ManagerBase<DataManager>.Instance.GetWorldScene().IsOutdoor();
        int cullingDistanceSquare = cullingDistance * cullingDistance;
        bool processedThisFrame = false;

        for (int i = 0; i < schedWaits.Count; ++i)
        {
            KeyValuePair<IResourceLoadable, ScheduledData> pair = schedWaits[i];
            if (pair.Value.target == null)
            {
                if (orphanStackCount < OrphanStackSize)
                {
                    orphanStack[orphanStackCount] = pair;
                    orphanStackCount++;
                }
                continue;
            }
            
            // Entries whose targets are inactive in the hierarchy are skipped but stay queued.
            if (pair.Value.target.activeInHierarchy == false)
                continue;

            // Objects with no PhysicalObject skip the indoor/outdoor check.
            if (pair.Value.physicalObject != null && pair.Value.physicalObject.isOutdoor != outside)
                continue;

            if (Vector3.SqrMagnitude(pair.Value.targetTransform.position - position) <= cullingDistanceSquare)
            {
                cullingStack[cullingStackCount] = pair;
                cullingStackCount++;
                processedThisFrame = true;

                if (cullingStackCount >= resourceCountPerFrame || cullingStackCount >= CullingStackSize)
                    break;
            }
        }

        // For example, if no entry lies within 5 units, the next pass uses 10; a pass that does
        // find entries leaves the radius unchanged.
        if (schedWaits.Count > 0)
        {
            if (!processedThisFrame) 
                cullingDistance = Mathf.Min(cullingDistance + MinCullingDistance, MaxCullingDistance);
        }
        else
        {
            cullingDistance = MinCullingDistance;
        }
    }

    /// <summary>
    /// Every collected entry is removed from the queue, but its callback runs only if the target
    /// still exists.
    /// </summary>
    private void ProcessCulledResource()
    {
        for (int i = 0; i < cullingStackCount; ++i)
        {
            KeyValuePair<IResourceLoadable, ScheduledData> pair = cullingStack[i];
            if (pair.Value.target != null)
                pair.Key.OnLoadScheduledResource(pair.Value.userData);
            // Removes one queue entry for this key.
            schedWaits.Remove(pair.Key);
        }
        cullingStackCount = 0;
    }

    private void ProcessOrphanedResource()
    {
        for (int i = 0; i < orphanStackCount; ++i)
        {
            KeyValuePair<IResourceLoadable, ScheduledData> pair = orphanStack[i];
            schedWaits.Remove(pair.Key);
        }
        orphanStackCount = 0;
    }

    /// <summary>
    /// Loads and removes every queued entry for this loadable right away, skipping the callback for
    /// entries whose target is gone. Ignored while inactive.
    /// </summary>
    public void LoadImmediately(IResourceLoadable resoureLoadable)
    {
        if (!this.active)
            return;

        // NOTE : A same object can be added to the list several times by duplicated 'AddToScheduler' requests.
        while (true)
        {
            ScheduledData schedData;
            if (schedWaits.TryGetValue(resoureLoadable, out schedData))
            {
                if (schedData.target != null)
                    resoureLoadable.OnLoadScheduledResource(schedData.userData);
                schedWaits.Remove(resoureLoadable);
            }
            else
            {
                break;
            }
        }
    }

    /// <summary>
    /// Loads every queued entry whose target still exists, then empties the queue, which also drops
    /// the orphans. The async list is not touched.
    /// </summary>
    public void Flush()
    {
        if (!this.active)
            return;

        for (int i = 0; i < schedWaits.Count; ++i)
        {
            KeyValuePair<IResourceLoadable, ScheduledData> pair = schedWaits[i];
            if (pair.Value.target != null)
                pair.Key.OnLoadScheduledResource(pair.Value.userData);
        }
        schedWaits.Clear();
    }

    /// <summary>
    /// Values the frame countdowns are reset to when work is added.
    /// </summary>
    private const int AsyncLoadDelayFrames = 0;
    private const int DelayLoadDelayFrames = 0;
    private int asyncLoadDelayFrameCount = 0;
    private int delayLoadDelayFrameCount = 0;

    /// <summary>
    /// A pending async load, with the handler that receives its id and loaded asset.
    /// </summary>
    private struct AsyncInfo
    {
        public long id;
        public AsyncOperation asyncOp;
        public Core.Action<long, object> loadHandler;
    }
    List<AsyncInfo> asyncWaitList = new List<AsyncInfo>();

    /// <summary>
    /// Ids start at 1, so 0 can mean no operation. AddAsyncOperation returns 0 while inactive, and
    /// the cancel methods ignore 0.
    /// </summary>
    private long asyncOpID = 1;
    public long AddAsyncOperation(AsyncOperation asyncOp, Core.Action<long, object> loadHandler)
    {
        if (!active)
            return 0;

        long newId = asyncOpID++;
        asyncWaitList.Add(new AsyncInfo() { id = newId, asyncOp = asyncOp, loadHandler = loadHandler });

        asyncLoadDelayFrameCount = AsyncLoadDelayFrames;

        return newId;
    }

    public void CancelAsyncOperation(long id)
    {
        if (id != 0)
            asyncWaitList.RemoveAll(a => a.id == id);
    }
    /// <summary>
    /// Also sets the caller's id to 0, so a second cancel through the same variable does nothing.
    /// </summary>
    public void CancelAsyncOperation(ref long id)
    {
        if (id != 0)
        {
            long remove_this_id = id;
            asyncWaitList.RemoveAll(a => a.id == remove_this_id);
            id = 0;
        }
    }

    /// <summary>
    /// Returns true when an operation finished this frame, which makes Update skip scheduled loads
    /// for that frame.
    /// </summary>
    private bool ProcessAsyncWaitList()
    {
        if (asyncWaitList.Count == 0)
            return false;

        if (asyncLoadDelayFrameCount > 0)
        {
            --asyncLoadDelayFrameCount;
            return false;
        }

        bool done = false;
        // Only the first min(count, 1) entry is checked, so operations finish strictly in the
        // order they were added, at most one per frame.
        for (int i = 0; i < Mathf.Min(asyncWaitList.Count, MinResourceCountPerFrame); ++i)
        {
            AsyncInfo req = asyncWaitList[i];
            if (req.asyncOp != null && req.asyncOp.isDone)
            {
                if (req.asyncOp is AssetBundleRequest)
                {
                    AssetBundleRequest abr = req.asyncOp as AssetBundleRequest;
                    if (abr.asset != null)
                        req.loadHandler(req.id, abr.asset);
                    else
                        DCon.LogWarning("AsyncOp asset is null. ID=" + req.id);
                }
                else if (req.asyncOp is ResourceRequest)
                {
                    ResourceRequest rr = req.asyncOp as ResourceRequest;
                    if (rr.asset != null)
                        req.loadHandler(req.id, rr.asset);
                    else
                        DCon.LogWarning("AsyncOp asset is null. ID=" + req.id);
                }
                // Marking the entry with a null operation flags it for the RemoveAll below, which
                // drops every entry whose operation is null.
                req.asyncOp = null;
                asyncWaitList[i] = req;
                done = true;
                break;
            }
        }

        if (done)
            asyncWaitList.RemoveAll(a => a.asyncOp == null);

        return done;
    }
}
