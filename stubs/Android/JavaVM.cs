// Stand-in for the Java side behind Unity's JNI bridge. Each "Java class" is a small C# stand-in:
// JavaVM keeps a registry from class name to its constructor and its static side, and every Java
// object is a JavaObject that answers calls and field reads by name. The Java threads are one
// queue (JavaThread) that runs once per frame, so listener callbacks and UI-thread runnables reach
// the game later, as they do on a phone, never inside the call that caused them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>A stand-in Java object: methods and fields by name.</summary>
    internal class JavaObject
    {
        public readonly string ClassName;
        internal readonly Dictionary<string, Func<object[], object>> Methods = new Dictionary<string, Func<object[], object>>();
        internal readonly Dictionary<string, object> Fields = new Dictionary<string, object>();

        public JavaObject(string className) { ClassName = className; }

        public object Call(string name, object[] args)
        {
            Func<object[], object> m;
            if (!Methods.TryGetValue(name, out m))
                throw new AndroidJavaException("java.lang.NoSuchMethodError: " + ClassName + "." + name);
            return m(args);
        }

        public object Get(string name)
        {
            object v;
            if (!Fields.TryGetValue(name, out v))
                throw new AndroidJavaException("java.lang.NoSuchFieldError: " + ClassName + "." + name);
            return v;
        }

        public override string ToString() { return ClassName + "@" + GetHashCode().ToString("x"); }
    }

    internal static class JavaVM
    {
        private static readonly Dictionary<string, Func<object[], JavaObject>> s_Constructors = new Dictionary<string, Func<object[], JavaObject>>();
        private static readonly Dictionary<string, JavaObject> s_Classes = new Dictionary<string, JavaObject>();

        static JavaVM()
        {
            AndroidPlatformJava.Register();
            AdUnionJava.Register();
            AlvitroSdkJava.Register();
        }

        /// <summary>Registers a class: its static side (null for none) and constructor (null if not constructible).</summary>
        internal static void Define(string className, JavaObject statics, Func<object[], JavaObject> constructor)
        {
            s_Classes[className] = statics ?? new JavaObject(className);
            if (constructor != null)
                s_Constructors[className] = constructor;
        }

        internal static JavaObject Class(string className)
        {
            JavaObject c;
            if (className == null || !s_Classes.TryGetValue(className, out c))
                throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
            return c;
        }

        internal static JavaObject New(string className, object[] args)
        {
            Class(className);
            Func<object[], JavaObject> ctor;
            if (!s_Constructors.TryGetValue(className, out ctor))
                throw new AndroidJavaException("java.lang.NoSuchMethodError: no constructor for " + className);
            return ctor(ToJava(args));
        }

        internal static object Call(JavaObject target, string name, object[] args)
        {
            if (target == null)
                throw new NullReferenceException("Java object is null");
            return target.Call(name, ToJava(args));
        }

        /// <summary>C# to Java: handles become their Java objects; proxies, runnables and values pass as they are.</summary>
        internal static object ToJava(object v)
        {
            AndroidJavaObject o = v as AndroidJavaObject;
            return o != null ? o.m_Java : v;
        }

        internal static object[] ToJava(object[] args)
        {
            return args == null ? new object[0] : args.Select(a => ToJava(a)).ToArray();
        }

        /// <summary>Java to C#: Java objects come back as new handles, values converted to the asked type.</summary>
        internal static T FromJava<T>(object v)
        {
            if (v == null)
                return default(T);
            JavaObject j = v as JavaObject;
            if (j != null)
                v = new AndroidJavaObject(j);
            if (v is T)
                return (T)v;
            return (T)Convert.ChangeType(v, typeof(T));
        }

        /// <summary>The Java side calls a listener method on a proxy, with its arguments as Unity hands them over.</summary>
        internal static void Callback(AndroidJavaProxy listener, string method, params object[] args)
        {
            if (listener == null)
                return;
            listener.Invoke(method, args.Select(FromJava<object>).ToArray());
        }

        internal static T Arg<T>(object[] args) where T : class
        {
            return args.OfType<T>().FirstOrDefault();
        }
    }

    /// <summary>
    /// The Java threads (SDK worker threads and the Android UI thread) as one queue, run by a hidden
    /// object once per frame. Jobs posted while the queue runs wait for the next frame. When the
    /// engine has been reset (the object is gone), old jobs are dropped.
    /// </summary>
    internal sealed class JavaThread : MonoBehaviour
    {
        private sealed class Job
        {
            public float due;
            public Action run;
        }

        private static JavaThread s_Thread;
        private static readonly List<Job> s_Jobs = new List<Job>();

        internal static void Post(Action run, float delaySeconds = 0f)
        {
            if (s_Thread == null)
            {
                s_Jobs.Clear();
                GameObject go = new GameObject("AndroidJavaThread");
                DontDestroyOnLoad(go);
                s_Thread = go.AddComponent<JavaThread>();
            }
            s_Jobs.Add(new Job { due = Time.time + delaySeconds, run = run });
        }

        private void Update()
        {
            float now = Time.time;
            List<Job> ready = s_Jobs.FindAll(j => j.due <= now);
            s_Jobs.RemoveAll(j => j.due <= now);
            foreach (Job job in ready)
            {
                try
                {
                    job.run();
                }
                catch (Exception e)
                {
                    Debug.LogError("Exception on a Java thread: " + e);
                }
            }
        }
    }
}
