// Stand-in for the copying that UnityEngine.Object.Instantiate does: a GameObject is copied with its
// whole hierarchy and each component with its field values; references that point inside the
// copied hierarchy (GameObjects, Transforms, components) are turned to their copies, in lists,
// arrays and [Serializable] classes too, as the engine does for prefabs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class ObjectCloner
    {
        const BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // Serializable classes nest at most this deep, as in the engine.
        const int MaxDepth = 10;

        public static Object Instantiate(Object original)
        {
            if (!original)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            Component component = original as Component;
            GameObject source = component != null ? component.gameObject : original as GameObject;
            if (source == null)
            {
                Object copy = original.CopyAsNew();
                copy.name = original.name + "(Clone)";
                return copy;
            }

            // The copy is built outside the scene, so no script runs before all fields are set.
            Dictionary<object, Object> map = new Dictionary<object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CopyHierarchy(source, null, map);
            clone.name = source.name + "(Clone)";
            foreach (KeyValuePair<object, Object> pair in map)
            {
                Component from = pair.Key as Component;
                if (from != null)
                {
                    CopyComponent(from, (Component)pair.Value, map);
                }
            }
            clone.isAsset = false;
            clone.RefreshScripts();
            return component != null ? map[component] : clone;
        }

        static GameObject CopyHierarchy(GameObject source, GameObject parent, Dictionary<object, Object> map)
        {
            GameObject g = new GameObject(source.name, parent == null);
            g.tag = source.tag;
            g.layer = source.layer;
            g.SetActive(source.activeSelf);
            if (source.transform.GetType() != typeof(Transform))
            {
                g.AddComponent(source.transform.GetType());
            }
            if (parent != null)
            {
                g.transform.SetParent(parent.transform, false);
            }
            map[source] = g;
            map[source.transform] = g.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.owner = g;
                g.components.Add(copy);
                if (copy is MonoBehaviour)
                {
                    EngineLoop.Register((MonoBehaviour)copy);
                }
                map[c] = copy;
            }
            foreach (Transform child in source.transform.ChildrenCopy())
            {
                if (!child.destroyed)
                {
                    CopyHierarchy(child.gameObject, g, map);
                }
            }
            return g;
        }

        static void CopyComponent(Component from, Component to, Dictionary<object, Object> map)
        {
            Transform fromTransform = from as Transform;
            if (fromTransform != null)
            {
                Transform toTransform = (Transform)to;
                toTransform.localPosition = fromTransform.localPosition;
                toTransform.localRotation = fromTransform.localRotation;
                toTransform.localScale = fromTransform.localScale;
            }
            Behaviour behaviour = from as Behaviour;
            if (behaviour != null)
            {
                ((Behaviour)to).enabled = behaviour.enabled;
            }
            CopyFields(from, to, map, 0);
        }

        // The fields of the object's own classes; the engine's bases (Object, Component, Behaviour,
        // MonoBehaviour, Transform) keep their state apart.
        static void CopyFields(object from, object to, Dictionary<object, Object> map, int depth)
        {
            for (Type t = from.GetType(); t != null && !IsEngineBase(t); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(InstanceFields))
                {
                    // Every instance field of the game's classes is copied here, private ones
                    // included. Unity copies only serialized fields, which are public or
                    // [SerializeField] ones. So a private unmarked field keeps its initializer
                    // value in a Unity clone but takes the original's value here.
                    if (field.IsInitOnly || field.IsNotSerialized)
                    {
                        continue;
                    }
                    object copied;
                    if (TryCopyValue(field.GetValue(from), map, depth, out copied))
                    {
                        field.SetValue(to, copied);
                    }
                }
            }
        }

        static bool IsEngineBase(Type t)
        {
            return t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
                || t == typeof(MonoBehaviour) || t == typeof(Transform);
        }

        // False leaves the copy's own value (from its constructor), as for delegates and for
        // objects the engine would not copy, such as dictionaries.
        static bool TryCopyValue(object value, Dictionary<object, Object> map, int depth, out object result)
        {
            result = value;
            // A struct is copied as it is here, so an Object reference inside it still points into
            // the original hierarchy, while Unity serializes a [Serializable] struct field by
            // field and turns such references to the copies. A null field of a serializable class
            // also stays null here, while Unity's serializer gives the clone a new empty instance.
            if (value == null || value is string || value.GetType().IsValueType)
            {
                return true;
            }
            Object asset = value as Object;
            if (!ReferenceEquals(asset, null))
            {
                Object mapped;
                if (map.TryGetValue(asset, out mapped))
                {
                    result = mapped;
                }
                return true;
            }
            if (value is Delegate)
            {
                return false;
            }
            Type type = value.GetType();
            Array array = value as Array;
            if (array != null && array.Rank == 1)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object item;
                    if (TryCopyValue(array.GetValue(i), map, depth, out item))
                    {
                        copy.SetValue(item, i);
                    }
                }
                result = copy;
                return true;
            }
            // Lists of lists are copied too, while Unity does not serialize nested lists, so in a
            // Unity clone such a field keeps its initializer value.
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object element in (IList)value)
                {
                    object item;
                    copy.Add(TryCopyValue(element, map, depth, out item) ? item : null);
                }
                result = copy;
                return true;
            }
            if (depth < MaxDepth && IsSerializableClass(type))
            {
                bool hasEmptyConstructor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
                object copy = hasEmptyConstructor ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(value, copy, map, depth + 1);
                result = copy;
                return true;
            }
            return false;
        }

        // A class marked [Serializable] in the game's or a library's code (not the framework's
        // collections, which the engine does not copy).
        static bool IsSerializableClass(Type type)
        {
            string ns = type.Namespace ?? "";
            return (type.Attributes & TypeAttributes.Serializable) != 0 && !ns.StartsWith("System");
        }
    }
}
