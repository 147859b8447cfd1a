// Stand-in for UnityEngine.GameObject: a named object holding a Transform and components; SetActive
// runs Awake/OnEnable/OnDisable down the hierarchy, SendMessage calls a method by name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        Transform ownTransform;
        bool selfActive = true;

        // A prefab-like object that is not in the scene: its scripts never run (see EngineLoop.CreatePrefab).
        internal bool isAsset;

        // Set by DontDestroyOnLoad on a root object.
        internal bool keepOnLoad;

        /// <summary>
        /// Any string is taken as a tag here, while Unity throws a UnityException when the tag is
        /// not defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        /// <summary>
        /// Any int is kept as the layer here, while Unity takes only 0 to 31 and logs an error for
        /// other values.
        /// </summary>
        public int layer { get; set; }

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        internal GameObject(string name, bool asAsset)
        {
            this.name = name;
            isAsset = asAsset;
            ownTransform = (Transform)Activator.CreateInstance(typeof(Transform), true);
            ownTransform.owner = this;
            components.Add(ownTransform);
            EngineLoop.Register(this);
        }

        public Transform transform
        {
            get { return ownTransform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return selfActive; }
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = ownTransform.parent;
                return selfActive && (parent == null || parent.gameObject.activeInHierarchy);
            }
        }

        // Active, in the scene and not destroyed: its scripts run.
        internal bool IsLive
        {
            get { return !destroyed && activeInHierarchy && !ownTransform.root.gameObject.isAsset; }
        }

        public void SetActive(bool value)
        {
            if (selfActive == value)
            {
                return;
            }
            selfActive = value;
            RefreshScripts();
        }

        // Brings every script below this object in line with whether it is live:
        // Awake the first time, then OnEnable or OnDisable as its state changed.
        internal void RefreshScripts()
        {
            if (destroyed)
            {
                return;
            }
            bool live = IsLive;
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                {
                    mb.Refresh(live);
                }
            }
            foreach (Transform child in ownTransform.ChildrenCopy())
            {
                child.gameObject.RefreshScripts();
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                return ReplaceTransform(componentType);
            }
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type needed in new Type[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (needed != null && GetComponent(needed) == null)
                    {
                        AddComponent(needed);
                    }
                }
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.owner = this;
            components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                EngineLoop.Register(mb);
                mb.Refresh(IsLive);
            }
            return c;
        }

        // An object has one Transform; adding a RectTransform puts it in the plain one's place.
        Transform ReplaceTransform(Type transformType)
        {
            if (transformType.IsInstanceOfType(ownTransform))
            {
                return ownTransform;
            }
            Transform t = (Transform)Activator.CreateInstance(transformType, true);
            t.owner = this;
            ownTransform.HandOverTo(t);
            ownTransform.destroyed = true;
            components[0] = t;
            ownTransform = t;
            return t;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T && !c.destroyed)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            CollectOwn(found);
            return found.ToArray();
        }

        void CollectOwn<T>(List<T> found)
        {
            foreach (Component c in components)
            {
                if (c is T && !c.destroyed)
                {
                    found.Add((T)(object)c);
                }
            }
        }

        // Depth first from this object; inactive objects only when asked.
        void CollectInChildren<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            CollectOwn(found);
            foreach (Transform child in ownTransform.ChildrenCopy())
            {
                child.gameObject.CollectInChildren(found, includeInactive);
            }
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            CollectInChildren(found, includeInactive);
            return found.Count > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            CollectInChildren(found, includeInactive);
            return found.ToArray();
        }

        public void GetComponentsInChildren<T>(List<T> results)
        {
            results.Clear();
            CollectInChildren(results, false);
        }

        // This object, then each parent up; inactive objects are passed over.
        public T GetComponentInParent<T>()
        {
            for (Transform t = ownTransform; t != null; t = t.parent)
            {
                if (t.gameObject.activeInHierarchy)
                {
                    T found = t.gameObject.GetComponent<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return default(T);
        }

        // Calls the named method on every script of this object; with no receiver it logs an error.
        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null);
        }

        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.destroyed && mb.CallMessage(methodName, value, value != null))
                {
                    received = true;
                }
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }
    }
}
