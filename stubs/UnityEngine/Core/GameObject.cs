// Stand-in for UnityEngine.GameObject: components, active state, tag and layer, scene membership, Find and SendMessage.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_IsAsset;      // a prefab: outside every scene, never woken or updated
        internal int m_SceneHandle;
        string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, Array.Exists(components ?? Type.EmptyTypes, t => typeof(RectTransform).IsAssignableFrom(t)))
        {
            foreach (var t in components ?? Type.EmptyTypes) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }
        internal GameObject(string name, bool rect)
        {
            this.name = name;
            m_Transform = rect ? new RectTransform() : new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            m_SceneHandle = SceneManager.HandleForNewObject();
            EngineLoop.Register(this);
            EngineLoop.Register(m_Transform);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any int is kept here, whereas Unity accepts only layers 0 to 31 and logs an error
        /// otherwise.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is kept as a tag and null becomes Untagged, whereas Unity throws for a tag
        /// not defined in the Tag Manager.
        /// </summary>
        public string tag { get { return m_Tag; } set { m_Tag = value ?? "Untagged"; } }
        public bool CompareTag(string tag) { return m_Tag == tag; }
        internal GameObject Root() { var t = m_Transform; while (t.m_Parent != null) t = t.m_Parent; return t.m_GameObject; }

        // ---- active state ----
        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy { get { return ActiveInTree && !Root().m_IsAsset; } }
        internal bool ActiveInTree
        {
            get { for (var t = m_Transform; t != null; t = t.m_Parent) if (!t.m_GameObject.m_ActiveSelf) return false; return true; }
        }
        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            EngineLoop.RefreshTree(this);
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType) { return AddComponentInternal(componentType, true); }

        internal Component AddComponentInternal(Type t, bool withRequired)
        {
            if (t == null || !typeof(Component).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface)
            {
                Debug.LogError("AddComponent: '" + t + "' is not a component type that can be added.");
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(t)) return t == typeof(RectTransform) ? MakeRect() : m_Transform;
            if (withRequired)
                foreach (RequireComponent rc in t.GetCustomAttributes(typeof(RequireComponent), true))
                    if (rc.m_Type0 != null && GetComponent(rc.m_Type0) == null) AddComponentInternal(rc.m_Type0, true);
            Component c;
            try { c = (Component)Activator.CreateInstance(t, true); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
            c.m_GameObject = this;
            m_Components.Add(c);
            EngineLoop.Register(c);
            try { c.EngineAwake(); } catch (Exception e) { Debug.LogException(e, c); }
            EngineLoop.Refresh(c);
            return c;
        }

        RectTransform MakeRect()
        {
            if (m_Transform is RectTransform r) return r;
            var old = m_Transform;
            var rt = new RectTransform { m_GameObject = this, m_LocalPosition = old.m_LocalPosition, m_LocalRotation = old.m_LocalRotation, m_LocalScale = old.m_LocalScale };
            rt.m_Parent = old.m_Parent;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
            rt.m_Children.AddRange(old.m_Children);
            foreach (var ch in rt.m_Children) ch.m_Parent = rt;
            m_Components[m_Components.IndexOf(old)] = rt;
            m_Transform = rt;
            old.m_Destroyed = true;
            EngineLoop.Register(rt);
            return rt;
        }

        public T GetComponent<T>()
        {
            foreach (var c in m_Components) if (c is T t) return t;
            return default;
        }
        public Component GetComponent(Type type)
        {
            foreach (var c in m_Components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>() { var l = new List<T>(); GetComponents(l); return l.ToArray(); }
        public void GetComponents<T>(List<T> results) { results.Clear(); foreach (var c in m_Components) if (c is T t) results.Add(t); }
        public Component[] GetComponents(Type type) { return m_Components.FindAll(type.IsInstanceOfType).ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var l = new List<T>(); Collect(this, typeof(T), includeInactive, true, l);
            return l.Count > 0 ? l[0] : default;
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { var l = new List<T>(); Collect(this, typeof(T), includeInactive, false, l); return l.ToArray(); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); Collect(this, typeof(T), includeInactive, false, results); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var l = new List<Component>(); Collect(this, type, includeInactive, false, l); return l.ToArray();
        }

        static bool Collect<T>(GameObject go, Type type, bool includeInactive, bool first, List<T> res)
        {
            if (!includeInactive && !go.ActiveInTree) return false;
            foreach (var c in go.m_Components)
                if (type.IsInstanceOfType(c)) { res.Add((T)(object)c); if (first) return true; }
            foreach (var ch in go.m_Transform.m_Children)
                if (Collect(ch.m_GameObject, type, includeInactive, first, res) && first) return true;
            return false;
        }

        public T GetComponentInParent<T>()
        {
            for (var t = m_Transform; t != null; t = t.m_Parent)
                if (t.m_GameObject.ActiveInTree) { var c = t.m_GameObject.GetComponent<T>(); if (c != null) return c; }
            return default;
        }
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var l = new List<T>();
            for (var t = m_Transform; t != null; t = t.m_Parent)
                if (includeInactive || t.m_GameObject.ActiveInTree) foreach (var c in t.m_GameObject.m_Components) if (c is T x) l.Add(x);
            return l.ToArray();
        }

        // ---- messages ----
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool any = activeInHierarchy && SendToSelf(methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool any = Broadcast(this, methodName, parameter);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }
        static bool Broadcast(GameObject go, string methodName, object value)
        {
            if (!go.activeInHierarchy) return false;
            bool any = go.SendToSelf(methodName, value);
            foreach (var ch in go.m_Transform.m_Children.ToArray()) any |= Broadcast(ch.m_GameObject, methodName, value);
            return any;
        }
        bool SendToSelf(string methodName, object value)
        {
            bool any = false;
            foreach (var c in m_Components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_Destroyed) any |= Messages.Send(mb, methodName, value);
            return any;
        }

        // ---- finding ----
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            string[] parts = name.TrimStart('/').Split('/');
            foreach (var go in EngineLoop.s_GameObjects)
            {
                if (go.m_Destroyed || !go.activeInHierarchy || go.name != parts[0]) continue;
                if (parts.Length == 1) return go;
                if (name.StartsWith("/") && go.m_Transform.m_Parent != null) continue;
                var t = go.m_Transform.Find(string.Join("/", parts, 1, parts.Length - 1));
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }
        /// <summary>
        /// A tag that is not defined gives an empty array here, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return EngineLoop.s_GameObjects.FindAll(g => !g.m_Destroyed && g.m_Tag == tag && g.activeInHierarchy).ToArray();
        }
    }
}
