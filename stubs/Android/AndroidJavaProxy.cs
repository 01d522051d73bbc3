// Stand-in for UnityEngine's AndroidJavaProxy: a C# object that implements a Java interface. When
// the Java side calls an interface method, Invoke finds the subclass's method of that name (any
// visibility) whose parameters fit the arguments and calls it, as Unity does.
using System;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class AndroidJavaProxy
    {
        internal readonly string m_JavaInterface;

        public AndroidJavaProxy(string javaInterface)
        {
            m_JavaInterface = javaInterface;
        }

        public virtual AndroidJavaObject Invoke(string methodName, object[] args)
        {
            args = args ?? new object[0];
            foreach (MethodInfo m in GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (m.Name != methodName || !Fits(m.GetParameters(), args))
                    continue;
                try
                {
                    return m.Invoke(this, args) as AndroidJavaObject;
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
            throw new AndroidJavaException("No such proxy method: " + GetType().Name + "." + methodName + " (" + args.Length + " arguments) for " + m_JavaInterface);
        }

        private static bool Fits(ParameterInfo[] ps, object[] args)
        {
            if (ps.Length != args.Length)
                return false;
            for (int i = 0; i < ps.Length; i++)
            {
                Type t = ps[i].ParameterType;
                if (args[i] == null ? t.IsValueType : !t.IsInstanceOfType(args[i]))
                    return false;
            }
            return true;
        }
    }
}
