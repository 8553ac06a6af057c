// Stand-in of the Unity engine (UnityEngine): AndroidJavaClass / AndroidJavaObject. There is no Java VM here:
// a class names a Java class, a static field read gives an object that names the field; the raw object is that
// name's handle, which the channel SDK stand-ins take as the activity.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public readonly string className;
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }
        public IntPtr GetRawObject() { return new IntPtr(className.GetHashCode()); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
        public T GetStatic<T>(string fieldName)
        {
            if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(T)))
                return (T)(object)new AndroidJavaObject(className + "." + fieldName);
            return default(T);
        }
    }
}
