// Stand-in for UnityEngine's Component, Behaviour and MonoBehaviour: component lookup through the GameObject,
// enabled state with OnEnable/OnDisable, coroutines and Invoke timers (run by the player loop in PlayerLoop.cs).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool m_Awoken, m_Live, m_Queued, m_Dying;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject?.m_Transform; } }
        public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }
        public bool CompareTag(string tag) { return m_GameObject.CompareTag(tag); }
        internal override string GetName() { return m_GameObject != null ? m_GameObject.name : base.GetName(); }
        internal override void SetName(string value) { if (m_GameObject != null) m_GameObject.name = value; else base.SetName(value); }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public Component[] GetComponents(Type type) { return m_GameObject.GetComponents(type); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
        public void GetComponentsInChildren<T>(List<T> results) { m_GameObject.GetComponentsInChildren(false, results); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return m_GameObject.GetComponentsInChildren(type, includeInactive); }
        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
        public T[] GetComponentsInParent<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInParent<T>(includeInactive); }

        public void SendMessage(string methodName, SendMessageOptions options) { m_GameObject.SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { m_GameObject.SendMessage(methodName, value, options); }
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { m_GameObject.BroadcastMessage(methodName, parameter, options); }

        // Hooks for the stand-in components.
        internal virtual void EngineAwake() { }
        internal virtual void EngineTick(float deltaTime) { }
        internal virtual void EngineCopyFrom(Component source, Func<Object, Object> remap) { Cloner.CopyComponentFields(source, this, remap); }
        internal virtual bool EngineEnabled { get { return true; } }
        /// <summary>Called when the component stops being live (object deactivated or component disabled), as OnDisable.</summary>
        internal virtual void EngineDisabled() { }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        public bool enabled
        {
            get { return m_Enabled; }
            set { if (m_Enabled == value) return; m_Enabled = value; EngineLoop.Refresh(this); }
        }
        public bool isActiveAndEnabled { get { return m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy; } }
        internal override bool EngineEnabled { get { return m_Enabled; } }
        internal override void EngineCopyFrom(Component source, Func<Object, Object> remap)
        {
            base.EngineCopyFrom(source, remap);
            m_Enabled = ((Behaviour)source).m_Enabled;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Started;
        internal Messages.Set m_Msgs;
        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutine(routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Messages.Find(GetType(), methodName, value);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var routine = Messages.Invoke(this, m, value) as IEnumerator;
            return routine == null ? null : StartCoroutine(routine, methodName);
        }
        Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (m_GameObject == null || !m_GameObject.activeInHierarchy || m_Destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine, methodName);
            m_Coroutines.Add(co);
            EngineLoop.s_Coroutines.Add(co);
            EngineLoop.Advance(co);
            return co;
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
        public void StopCoroutine(IEnumerator routine) { foreach (var co in m_Coroutines.ToArray()) if (co.m_Root == routine) co.Stop(); }
        public void StopCoroutine(string methodName) { foreach (var co in m_Coroutines.ToArray()) if (co.m_Name == methodName) co.Stop(); }
        public void StopAllCoroutines() { foreach (var co in m_Coroutines.ToArray()) co.Stop(); }

        public void Invoke(string methodName, float time) { EngineLoop.AddInvoke(this, methodName, time); }
        public void CancelInvoke(string methodName) { EngineLoop.CancelInvokes(this, methodName); }
    }
}
