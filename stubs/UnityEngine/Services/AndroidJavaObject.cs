// Stand-in for the Unity engine: UnityEngine.AndroidJavaObject/AndroidJavaClass (no Android: calls return defaults; a Java object asked for is a blank one, as a running player always has its activity).
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args)
        {
            ClassName = className;
        }

        protected string ClassName { get; private set; }

        public void Call(string methodName, params object[] args)
        {
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Blank<T>(methodName);
        }

        public void CallStatic(string methodName, params object[] args)
        {
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Blank<T>(methodName);
        }

        public T Get<T>(string fieldName)
        {
            return Blank<T>(fieldName);
        }

        public T GetStatic<T>(string fieldName)
        {
            return Blank<T>(fieldName);
        }

        private static T Blank<T>(string name)
        {
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(name) : default(T);
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
