// Not an engine API: the player loop that the engine would run, for the host program and tests.
// Frame() runs one frame: pending loads, Start, FixedUpdate, Update, animation events,
// coroutines, LateUpdate, deferred Destroys, end-of-frame coroutines. Time moves by a fixed step
// each frame, so runs are quick and repeatable.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineLoop
    {
        static readonly List<GameObject> gameObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> pendingDestroys = new List<Object>();
        static readonly List<KeyValuePair<AsyncOperation, Action>> pendingOperations = new List<KeyValuePair<AsyncOperation, Action>>();
        static float fixedTime;

        // Seconds of game time per frame (before Time.timeScale); Time.deltaTime is this times timeScale.
        public static float FrameTime = 1f / 30f;

        // Set by Application.Quit; the host reads it and stops.
        public static bool QuitRequested { get; internal set; }

        public static void Run(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        // Runs frames until the condition holds (checked before each frame); false if it still
        // does not after maxFrames.
        public static bool RunUntil(Func<bool> condition, int maxFrames = 10000)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition())
                {
                    return true;
                }
                Frame();
            }
            return condition();
        }

        public static void Frame()
        {
            AdvanceTime();
            FinishOperations();
            RunStarts();
            RunFixedUpdates();
            CallOnRunning("Update");
            Animation.CallEvents();
            StepCoroutines(false);
            CallOnRunning("LateUpdate");
            DestroyPending();
            StepCoroutines(true);
            DestroyPending();
            gameObjects.RemoveAll(go => go.destroyed);
            behaviours.RemoveAll(mb => mb.destroyed);
            coroutines.RemoveAll(c => c.done);
        }

        // A GameObject outside the scene, like a prefab asset: its scripts never run, objects put
        // under it leave the scene too, and Instantiate makes live copies of it.
        public static GameObject CreatePrefab(string name)
        {
            return new GameObject(name, true);
        }

        // The root objects of the scene, active or not, those kept by DontDestroyOnLoad included.
        public static List<GameObject> RootObjects()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in SceneObjects())
            {
                if (go.transform.parent == null)
                {
                    roots.Add(go);
                }
            }
            return roots;
        }

        // What the engine does when the player is paused, resumed or closed.
        public static void ApplicationPause(bool paused)
        {
            SendToAll("OnApplicationPause", paused);
        }

        // Sends OnApplicationQuit and saves PlayerPrefs, as the engine does on closing.
        public static void ApplicationQuit()
        {
            SendToAll("OnApplicationQuit", null);
            PlayerPrefs.SaveIfUsed();
        }

        // Destroys every object at once and sets the clock back to zero, for a fresh start.
        public static void Reset()
        {
            foreach (GameObject go in gameObjects.ToArray())
            {
                if (go.transform.parent == null)
                {
                    DestroyNow(go);
                }
            }
            gameObjects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            pendingDestroys.Clear();
            pendingOperations.Clear();
            fixedTime = 0f;
            Time.Reset();
            QuitRequested = false;
            SceneManagement.SceneManager.Reset();
        }

        static void AdvanceTime()
        {
            Time.frameCount++;
            if (Time.frameCount > 1)
            {
                Time.time += FrameTime * Time.timeScale;
                Time.realtimeSinceStartup += FrameTime;
            }
        }

        static void FinishOperations()
        {
            foreach (KeyValuePair<AsyncOperation, Action> pending in pendingOperations.ToArray())
            {
                AsyncOperation op = pending.Key;
                if (!op.allowSceneActivation)
                {
                    op.progress = 0.9f;
                    continue;
                }
                pendingOperations.Remove(pending);
                try
                {
                    if (pending.Value != null)
                    {
                        pending.Value();
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                op.Complete();
            }
        }

        // Start runs once, before the first Update of an enabled script on an active object.
        static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (MonoBehaviour mb in behaviours.ToArray())
                {
                    if (!mb.started && !mb.destroyed && mb.enabled && mb.gameObject.IsLive)
                    {
                        mb.started = true;
                        any = true;
                        mb.CallMessage("Start", null, false);
                    }
                }
            }
        }

        static void RunFixedUpdates()
        {
            while (Time.fixedDeltaTime > 0f && fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                fixedTime += Time.fixedDeltaTime;
                CallOnRunning("FixedUpdate");
            }
        }

        static void CallOnRunning(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.started && !mb.destroyed && mb.enabled && mb.gameObject.IsLive)
                {
                    mb.CallMessage(message, null, false);
                }
            }
        }

        static void SendToAll(string message, object value)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.destroyed && mb.gameObject.IsLive)
                {
                    mb.CallMessage(message, value, value != null);
                }
            }
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.owner.destroyed)
                {
                    c.Stop();
                }
                if (c.IsReady(endOfFrame))
                {
                    c.Step();
                    ResumeWaiters(c);
                }
            }
        }

        // A coroutine that yielded another goes on as soon as that one ends, in the same frame.
        static void ResumeWaiters(Coroutine finished)
        {
            if (!finished.done)
            {
                return;
            }
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.WaitsFor(finished))
                {
                    c.Step();
                    ResumeWaiters(c);
                }
            }
        }

        static void DestroyPending()
        {
            while (pendingDestroys.Count > 0)
            {
                Object obj = pendingDestroys[0];
                pendingDestroys.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        internal static void Register(GameObject go)
        {
            gameObjects.Add(go);
        }

        internal static void Register(MonoBehaviour mb)
        {
            behaviours.Add(mb);
        }

        // Every GameObject in the scene (not prefab assets, not destroyed), in creation order.
        internal static List<GameObject> SceneObjects()
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject go in gameObjects)
            {
                if (!go.destroyed && !go.transform.root.gameObject.isAsset)
                {
                    found.Add(go);
                }
            }
            return found;
        }

        internal static void AddCoroutine(Coroutine c)
        {
            coroutines.Add(c);
        }

        // Stops the owner's coroutines started by that method name, or all of them for null.
        internal static void StopCoroutines(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine c in coroutines)
            {
                if (c.owner == (object)owner && (methodName == null || c.methodName == methodName))
                {
                    c.Stop();
                }
            }
        }

        // Runs the work at the start of the next frame and then marks the operation done.
        internal static void CompleteNextFrame(AsyncOperation op, Action work)
        {
            pendingOperations.Add(new KeyValuePair<AsyncOperation, Action>(op, work));
        }

        internal static void DestroyLater(Object obj)
        {
            if (!pendingDestroys.Contains(obj))
            {
                pendingDestroys.Add(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go != null)
            {
                DestroyGameObject(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component)
            {
                DestroyComponent((Component)obj);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        // OnDisable, then OnDestroy (on scripts that were awake) all down the hierarchy; then the
        // objects leave their parent and count as null.
        static void DestroyGameObject(GameObject go)
        {
            List<GameObject> all = new List<GameObject>();
            CollectHierarchy(go, all);
            foreach (GameObject g in all)
            {
                foreach (MonoBehaviour mb in g.GetComponents<MonoBehaviour>())
                {
                    if (mb.enableCalled)
                    {
                        mb.enableCalled = false;
                        mb.CallMessage("OnDisable", null, false);
                    }
                }
            }
            foreach (GameObject g in all)
            {
                foreach (MonoBehaviour mb in g.GetComponents<MonoBehaviour>())
                {
                    if (mb.awoken && !mb.destroyed)
                    {
                        mb.CallMessage("OnDestroy", null, false);
                    }
                }
            }
            go.transform.RemoveFromParent();
            foreach (GameObject g in all)
            {
                foreach (Component c in g.components)
                {
                    c.destroyed = true;
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null)
                    {
                        StopCoroutines(mb, null);
                    }
                }
                g.destroyed = true;
            }
        }

        static void CollectHierarchy(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform child in go.transform.ChildrenCopy())
            {
                CollectHierarchy(child.gameObject, all);
            }
        }

        static void DestroyComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                if (mb.enableCalled)
                {
                    mb.enableCalled = false;
                    mb.CallMessage("OnDisable", null, false);
                }
                if (mb.awoken)
                {
                    mb.CallMessage("OnDestroy", null, false);
                }
                StopCoroutines(mb, null);
            }
            c.destroyed = true;
            c.gameObject.components.Remove(c);
        }

        // Destroys the scene's objects but those kept by DontDestroyOnLoad (a Single scene load).
        internal static void DestroySceneObjects()
        {
            foreach (GameObject go in RootObjects())
            {
                if (!go.keepOnLoad)
                {
                    DestroyNow(go);
                }
            }
        }
    }
}
