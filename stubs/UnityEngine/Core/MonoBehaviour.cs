// Stand-in for UnityEngine.MonoBehaviour: a script whose Awake, OnEnable, Start, Update, LateUpdate,
// OnDisable and OnDestroy the EngineLoop calls by name, and which runs coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();

        // Where the script stands in its life: Awake done, OnEnable last called (not yet undone
        // by OnDisable), Start done.
        internal bool awoken;
        internal bool enableCalled;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return StartCoroutine(routine, null);
        }

        // Runs the named method of this script that answers an IEnumerator.
        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo method = FindMethod(GetType(), methodName);
            if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            IEnumerator routine = (IEnumerator)method.Invoke(this, new object[method.GetParameters().Length]);
            return StartCoroutine(routine, methodName);
        }

        Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (!owner.IsLive)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine, methodName);
            EngineLoop.AddCoroutine(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.owner == this)
            {
                routine.Stop();
            }
        }

        // Stops the coroutines that were started by this method name.
        public void StopCoroutine(string methodName)
        {
            EngineLoop.StopCoroutines(this, methodName);
        }

        public void StopAllCoroutines()
        {
            EngineLoop.StopCoroutines(this, null);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }

        internal override void OnEnabledChanged()
        {
            if (owner != null)
            {
                Refresh(owner.IsLive);
            }
        }

        // Awake the first time the object is live, then OnEnable/OnDisable as enabled-and-live
        // changes; leaving the live state also stops the coroutines, as deactivation does.
        internal void Refresh(bool live)
        {
            if (destroyed)
            {
                return;
            }
            if (live && !awoken)
            {
                awoken = true;
                CallMessage("Awake", null, false);
                if (destroyed || !owner.IsLive)
                {
                    return;
                }
            }
            bool shouldRun = live && enabled;
            if (shouldRun && !enableCalled)
            {
                enableCalled = true;
                CallMessage("OnEnable", null, false);
            }
            else if (!shouldRun && enableCalled)
            {
                enableCalled = false;
                CallMessage("OnDisable", null, false);
            }
            if (!live)
            {
                StopAllCoroutines();
            }
        }

        // Calls the method of that name, if the script has one; an exception it throws is logged,
        // as the engine does. A Start that answers an IEnumerator runs as a coroutine.
        internal bool CallMessage(string methodName, object value, bool hasValue)
        {
            MethodInfo method = FindMethod(GetType(), methodName);
            if (method == null)
            {
                return false;
            }
            int count = method.GetParameters().Length;
            object[] args = count == 0 ? null : new object[] { hasValue ? value : null };
            try
            {
                object result = method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
                IEnumerator routine = result as IEnumerator;
                if (routine != null && owner.IsLive)
                {
                    StartCoroutine(routine);
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return true;
        }

        // The instance method of that name with no or one parameter, public or not, declared by
        // the script's class or a base class below MonoBehaviour.
        internal static MethodInfo FindMethod(Type type, string methodName)
        {
            MethodInfo found;
            if (methodCache.TryGetValue((type, methodName), out found))
            {
                return found;
            }
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name == methodName && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
                    {
                        if (found == null || m.GetParameters().Length == 0)
                        {
                            found = m;
                        }
                    }
                }
            }
            methodCache[(type, methodName)] = found;
            return found;
        }
    }
}
