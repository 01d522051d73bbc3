// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent with runtime listeners (no persistent, inspector-set calls).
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
        [NonSerialized] internal List<Delegate> m_Calls = new List<Delegate>();
        public void RemoveAllListeners() { m_Calls.Clear(); }
        internal void Add(Delegate d) { if (d != null) m_Calls.Add(d); }
        internal Delegate[] Calls() { return m_Calls.ToArray(); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void Invoke() { foreach (UnityAction a in Calls()) a(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in Calls()) a(arg0); }
    }
}
