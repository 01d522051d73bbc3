// Stand-in for UnityEngine's AndroidJavaObject: a handle on a Java object. Calls, field reads and
// static calls go by name to the stand-in "Java classes" of JavaVM (written in C#); Java objects
// that come back are wrapped in new handles, as Unity does.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        internal JavaObject m_Java;
        internal string m_ClassName;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_ClassName = className;
            m_Java = JavaVM.New(className, args);
        }

        internal AndroidJavaObject(JavaObject java)
        {
            m_Java = java;
            m_ClassName = java.ClassName;
        }

        internal AndroidJavaObject() { }

        public void Call(string methodName, params object[] args) { JavaVM.Call(m_Java, methodName, args); }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            return JavaVM.FromJava<ReturnType>(JavaVM.Call(m_Java, methodName, args));
        }

        public void CallStatic(string methodName, params object[] args) { JavaVM.Call(JavaVM.Class(m_ClassName), methodName, args); }

        public FieldType GetStatic<FieldType>(string fieldName) { return JavaVM.FromJava<FieldType>(JavaVM.Class(m_ClassName).Get(fieldName)); }

        // Releases the JNI reference; the stand-in holds none.
        public void Dispose() { }

        public override string ToString() { return m_Java != null ? m_Java.ToString() : m_ClassName; }
    }
}
