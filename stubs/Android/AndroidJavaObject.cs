// Stands in for Unity's JNI bridge (AndroidJavaObject, AndroidJavaClass): calls go to the simulated AndroidDevice.
using System;

namespace UnityEngine
{
    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message)
        {
        }
    }

    public class AndroidJavaObject
    {
        internal readonly string className;
        // The device's state behind this object (a list's items, an app's package name).
        internal readonly object state;

        /// <summary>
        /// Unity's AndroidJavaObject has a public constructor taking a class name and arguments;
        /// here only the simulated device builds objects.
        /// </summary>
        internal AndroidJavaObject(string className, object state)
        {
            this.className = className;
            this.state = state;
        }

        public void Call(string methodName, params object[] args)
        {
            AndroidDevice.Invoke(this, false, methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return (T)AndroidDevice.Invoke(this, false, methodName, args);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            AndroidDevice.Invoke(this, true, methodName, args);
        }

        public T Get<T>(string fieldName)
        {
            return (T)AndroidDevice.GetField(this, false, fieldName);
        }

        public T GetStatic<T>(string fieldName)
        {
            return (T)AndroidDevice.GetField(this, true, fieldName);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, null)
        {
            AndroidDevice.FindClass(className);
        }
    }
}
