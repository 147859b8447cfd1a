// Stand-in for NGUI's EventDelegate: a callback kept either as a C# delegate or as a target
// MonoBehaviour plus a method name found by reflection, with parameters read from an object's
// field or property at call time; the static helpers work over the lists the widgets keep.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    // One argument of a method called by name: the value of obj's field or property named field,
    // or obj itself when no field is named.
    [Serializable]
    public class Parameter
    {
        public UnityEngine.Object obj;
        public string field;

        public Parameter()
        {
        }

        public Parameter(UnityEngine.Object obj, string field)
        {
            this.obj = obj;
            this.field = field;
        }

        public object value
        {
            get
            {
                if ((object)obj == null || string.IsNullOrEmpty(this.field))
                {
                    return obj;
                }
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
                for (Type t = obj.GetType(); t != null; t = t.BaseType)
                {
                    FieldInfo f = t.GetField(this.field, flags);
                    if (f != null)
                    {
                        return f.GetValue(obj);
                    }
                    PropertyInfo p = t.GetProperty(this.field, flags | BindingFlags.DeclaredOnly);
                    if (p != null)
                    {
                        return p.GetValue(obj);
                    }
                }
                return obj;
            }
        }
    }

    MonoBehaviour mTarget;
    string mMethodName;
    Parameter[] mParameters;
    Callback mCallback;

    public EventDelegate()
    {
    }

    public EventDelegate(Callback call)
    {
        Set(call);
    }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        Set(target, methodName);
    }

    // One slot per parameter of the named method, filled by the caller before the delegate runs.
    public Parameter[] parameters
    {
        get
        {
            if (mParameters == null)
            {
                MethodInfo m = FindMethod();
                int count = m != null ? m.GetParameters().Length : 0;
                mParameters = new Parameter[count];
                for (int i = 0; i < count; i++)
                {
                    mParameters[i] = new Parameter();
                }
            }
            return mParameters;
        }
    }

    public bool isValid
    {
        get
        {
            if (mCallback != null)
            {
                return true;
            }
            return mTarget != null && !string.IsNullOrEmpty(mMethodName);
        }
    }

    void Set(Callback call)
    {
        Clear();
        mCallback = call;
    }

    void Set(MonoBehaviour target, string methodName)
    {
        Clear();
        mTarget = target;
        mMethodName = methodName;
    }

    void Clear()
    {
        mTarget = null;
        mMethodName = null;
        mParameters = null;
        mCallback = null;
    }

    MethodInfo FindMethod()
    {
        if ((object)mTarget == null || string.IsNullOrEmpty(mMethodName))
        {
            return null;
        }
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        for (Type t = mTarget.GetType(); t != null; t = t.BaseType)
        {
            MethodInfo m = t.GetMethod(mMethodName, flags | BindingFlags.DeclaredOnly);
            if (m != null)
            {
                return m;
            }
        }
        return null;
    }

    public bool Execute()
    {
        if (mCallback != null)
        {
            mCallback();
            return true;
        }
        if (mTarget == null)
        {
            return false;
        }
        MethodInfo m = FindMethod();
        if (m == null)
        {
            Debug.LogError("EventDelegate: " + mTarget.GetType() + " has no method " + mMethodName);
            return false;
        }
        ParameterInfo[] infos = m.GetParameters();
        object[] args = null;
        if (infos.Length > 0)
        {
            Parameter[] ps = parameters;
            args = new object[infos.Length];
            for (int i = 0; i < infos.Length; i++)
            {
                args[i] = i < ps.Length && ps[i] != null ? ps[i].value : null;
            }
        }
        try
        {
            m.Invoke(mTarget, args);
        }
        catch (TargetInvocationException e)
        {
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
        return true;
    }

    // Runs every delegate of the list as it stands when the run begins.
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
        {
            return;
        }
        // NGUI walks the live list by index, so it also runs delegates appended during the run,
        // and it logs each delegate's exception and goes on. Here a snapshot runs, and an
        // exception stops the run.
        foreach (EventDelegate del in list.ToArray())
        {
            if (del != null)
            {
                del.Execute();
            }
        }
    }

    public static bool IsValid(List<EventDelegate> list)
    {
        if (list == null)
        {
            return false;
        }
        foreach (EventDelegate del in list)
        {
            if (del != null && del.isValid)
            {
                return true;
            }
        }
        return false;
    }

    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null)
        {
            return null;
        }
        EventDelegate del = new EventDelegate(callback);
        list.Clear();
        list.Add(del);
        return del;
    }

    public static void Set(List<EventDelegate> list, EventDelegate del)
    {
        if (list == null)
        {
            return;
        }
        list.Clear();
        if (del != null)
        {
            list.Add(del);
        }
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        if (list == null)
        {
            return null;
        }
        foreach (EventDelegate d in list)
        {
            if (d != null && d.mCallback != null && d.mCallback.Equals(callback))
            {
                return d;
            }
        }
        EventDelegate del = new EventDelegate(callback);
        list.Add(del);
        return del;
    }
}
