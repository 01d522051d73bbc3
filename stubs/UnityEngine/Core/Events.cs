// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent with runtime listeners and the persistent calls set in
// the inspector (a target object's method without arguments; copied with the object, their target remapped to the copy).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        [Serializable] class PersistentCall { public Object m_Target; public string m_MethodName; }

        [NonSerialized] internal List<Delegate> m_Calls = new List<Delegate>();
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        public void RemoveAllListeners() { m_Calls.Clear(); }
        internal void Add(Delegate d) { if (d != null) m_Calls.Add(d); }
        internal Delegate[] Calls() { return m_Calls.ToArray(); }

        /// <summary>Host: a call set in the inspector, as a scene or prefab holds it.</summary>
        public void AddPersistentListener(Object target, string methodName) { m_PersistentCalls.Add(new PersistentCall { m_Target = target, m_MethodName = methodName }); }

        // The persistent calls run first, those whose target is gone are skipped.
        internal void InvokePersistent()
        {
            foreach (var c in m_PersistentCalls.ToArray())
                if (c.m_Target != null) ((Action)Delegate.CreateDelegate(typeof(Action), c.m_Target, c.m_MethodName))();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void Invoke() { InvokePersistent(); foreach (UnityAction a in Calls()) a(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void Invoke(T0 arg0) { InvokePersistent(); foreach (UnityAction<T0> a in Calls()) a(arg0); }
    }
}
