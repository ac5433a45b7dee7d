// Part of the stand-in for the Unity engine: Android Java bridge. Never reached on the WindowsEditor platform;
// every member throws NotSupportedException.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        protected AndroidJavaObject() { }

        public AndroidJavaObject(string className, params object[] args) { throw Unsupported(); }

        internal static Exception Unsupported() { return new NotSupportedException("Android Java is not available on this platform"); }

        public void Call(string methodName, params object[] args) { throw Unsupported(); }
        public ReturnType Call<ReturnType>(string methodName, params object[] args) { throw Unsupported(); }
        public void CallStatic(string methodName, params object[] args) { throw Unsupported(); }
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { throw Unsupported(); }
        public FieldType Get<FieldType>(string fieldName) { throw Unsupported(); }
        public void Set<FieldType>(string fieldName, FieldType val) { throw Unsupported(); }
        public FieldType GetStatic<FieldType>(string fieldName) { throw Unsupported(); }
        public void SetStatic<FieldType>(string fieldName, FieldType val) { throw Unsupported(); }
        /// <summary>
        /// Dispose is empty here, whereas Unity's frees the Java reference the object holds.
        /// </summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { throw Unsupported(); }
    }
}
