// Stand-in for UnityEngine.Object: the base of every engine object, with its name, Instantiate,
// Destroy (deferred to the end of the frame), DontDestroyOnLoad, FindObjectOfType and the engine's
// null rule: a destroyed object compares equal to null and converts to false.
using System;

namespace UnityEngine
{
    public class Object
    {
        static int lastInstanceId;

        int instanceId = ++lastInstanceId;
        string objectName = "";

        // Set once the object is destroyed; from then on it equals null.
        internal bool destroyed;

        // A Component reads and writes its GameObject's name instead.
        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName()
        {
            return objectName;
        }

        internal virtual void SetName(string value)
        {
            objectName = value ?? "";
        }

        // A copy made by Instantiate gets its own identity.
        internal Object CopyAsNew()
        {
            Object copy = (Object)MemberwiseClone();
            copy.instanceId = ++lastInstanceId;
            copy.destroyed = false;
            return copy;
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a);
            bool bNull = IsNull(b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            if (other == null)
            {
                return destroyed;
            }
            Object o = other as Object;
            return !ReferenceEquals(o, null) && this == o;
        }

        public override int GetHashCode()
        {
            return instanceId;
        }

        public override string ToString()
        {
            return destroyed ? "null" : name + " (" + GetType().FullName + ")";
        }

        // Copies a GameObject with its hierarchy, or a component's GameObject (answering the copy of
        // that component), or any other object field by field; see ObjectCloner.
        public static Object Instantiate(Object original)
        {
            return ObjectCloner.Instantiate(original);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)ObjectCloner.Instantiate(original);
        }

        // The object goes at the end of the current frame, after LateUpdate.
        public static void Destroy(Object obj)
        {
            if (obj)
            {
                EngineLoop.DestroyLater(obj);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj)
            {
                EngineLoop.DestroyNow(obj);
            }
        }

        // Keeps the root of the object's hierarchy across scene loads.
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component)
            {
                go = ((Component)target).gameObject;
            }
            if (go != null)
            {
                go.transform.root.gameObject.keepOnLoad = true;
            }
        }

        // The first component of the type on an active object of the scene.
        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in EngineLoop.SceneObjects())
            {
                if (go.activeInHierarchy)
                {
                    Component c = go.GetComponent(type);
                    if (c != null)
                    {
                        return c;
                    }
                }
            }
            return null;
        }
    }
}
