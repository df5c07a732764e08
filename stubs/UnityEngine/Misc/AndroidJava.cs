// Stands in for UnityEngine.AndroidJavaObject and AndroidJavaClass: there is no Android here, so calls answer the default
// (the install-referrer plugin's class answers from its stand-in, ReferrerReceiver).
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        private readonly string className;

        public AndroidJavaClass(string className)
        {
            this.className = className;
        }

        public void CallStatic(string methodName, params object[] args)
        {
            CallStatic<object>(methodName, args);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return this.className.EndsWith(ReferrerReceiver.ClassName) ? (T)ReferrerReceiver.CallStatic(methodName) : default(T);
        }
    }
}
