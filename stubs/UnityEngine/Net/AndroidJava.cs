// Stand-in for UnityEngine's AndroidJavaObject and AndroidJavaClass. This host has no Java: every call answers
// as a device without the asked-for feature would, with default values (false, 0, null). A call or field that
// gives back a Java object gives an empty AndroidJavaObject, which answers the same way, so chains of calls run.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args)
        {
            ClassName = className;
        }

        /// <summary>The Java class this object stands for; nothing is loaded.</summary>
        public string ClassName { get; private set; }

        public void Call(string methodName, params object[] args)
        {
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Default<T>();
        }

        public void CallStatic(string methodName, params object[] args)
        {
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Default<T>();
        }

        public T Get<T>(string fieldName)
        {
            return Default<T>();
        }

        public T GetStatic<T>(string fieldName)
        {
            return Default<T>();
        }

        public void Dispose()
        {
        }

        private static T Default<T>()
        {
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject(null);
            }
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
            : base(className)
        {
        }
    }
}
