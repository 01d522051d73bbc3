// Stand-in for UnityEngine's Transform and RectTransform: local position/rotation/scale are the truth, world values are
// computed through the parent chain; hierarchy (parent, children, sibling order, Find). RectTransform keeps anchors,
// pivot and sizeDelta with a simple model: the rect comes from sizeDelta (plus the anchored share of the parent rect) and pivot.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Vector3 m_LocalPosition;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();

        internal Transform() { }

        public bool hasChanged { get; set; } = true;
        void Changed() { hasChanged = true; }

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; Changed(); } }
        public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; Changed(); } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; Changed(); } }
        public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
            set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale { get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); } }

        public Vector3 up { get { return rotation * Vector3.up; } }

        public Vector3 TransformPoint(Vector3 p)
        {
            var r = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
            return m_Parent == null ? r : m_Parent.TransformPoint(r);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (m_Parent != null) p = m_Parent.InverseTransformPoint(p);
            var v = Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition);
            return new Vector3(Div(v.x, m_LocalScale.x), Div(v.y, m_LocalScale.y), Div(v.z, m_LocalScale.z));
        }
        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                var m = Matrix4x4.TRS(m_LocalPosition, m_LocalRotation, m_LocalScale);
                return m_Parent == null ? m : m_Parent.localToWorldMatrix * m;
            }
        }
        public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

        // ---- hierarchy ----
        public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }
        public int childCount { get { return m_Children.Count; } }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == null) p = null;
            if (ReferenceEquals(p, m_Parent)) return;
            if (p != null && p.IsChildOf(this)) { Debug.LogError("Cannot make '" + name + "' a child of itself or of its own children."); return; }
            Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
            int sceneHandle = m_GameObject.Root().m_SceneHandle;
            if (m_Parent != null) m_Parent.m_Children.Remove(this);
            m_Parent = p;
            if (p != null) p.m_Children.Add(this); else m_GameObject.m_SceneHandle = sceneHandle;
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                if (p == null) m_LocalScale = ws;
                else { var ps = p.lossyScale; m_LocalScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z)); }
            }
            Changed();
            EngineLoop.RefreshTree(m_GameObject);
        }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= m_Children.Count) throw new UnityException("Transform child out of bounds");
            return m_Children[index];
        }
        /// <summary>
        /// Enumerates a copy of the child list taken when the loop starts, so reparenting or
        /// destroying children inside a foreach skips none of them. Unity's enumerator instead
        /// reads the live children by index.
        /// </summary>
        public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }

        public Transform Find(string n)
        {
            Transform cur = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (var c in cur.m_Children) if (c.name == part) { next = c; break; }
                if (next == null) return null;
                cur = next;
            }
            return cur;
        }

        public bool IsChildOf(Transform p)
        {
            for (var t = this; t != null; t = t.m_Parent) if (ReferenceEquals(t, p)) return true;
            return false;
        }

        public void SetSiblingIndex(int index)
        {
            // A root transform keeps its place here. Unity also reorders root objects within their
            // scene.
            if (m_Parent == null) return;
            var list = m_Parent.m_Children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        internal override void EngineCopyFrom(Component source, Func<Object, Object> remap)
        {
            var s = (Transform)source;
            m_LocalPosition = s.m_LocalPosition; m_LocalRotation = s.m_LocalRotation; m_LocalScale = s.m_LocalScale;
        }
    }

    public sealed class RectTransform : Transform
    {
        Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f), m_AnchorMax = new Vector2(0.5f, 0.5f);
        Vector2 m_SizeDelta = new Vector2(100f, 100f), m_Pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMin { get { return m_AnchorMin; } set { var ap = anchoredPosition; m_AnchorMin = value; anchoredPosition = ap; } }
        public Vector2 anchorMax { get { return m_AnchorMax; } set { var ap = anchoredPosition; m_AnchorMax = value; anchoredPosition = ap; } }
        public Vector2 pivot { get { return m_Pivot; } set { var ap = anchoredPosition; m_Pivot = value; anchoredPosition = ap; } }
        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }

        // Reference point in the parent rect that anchoredPosition is measured from.
        Vector2 AnchorReference()
        {
            var pr = m_Parent as RectTransform;
            if (pr == null) return Vector2.zero;
            Rect r = pr.rect;
            return new Vector2(r.x + r.width * (m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x),
                               r.y + r.height * (m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y));
        }
        public Vector2 anchoredPosition
        {
            get { var a = AnchorReference(); return new Vector2(m_LocalPosition.x - a.x, m_LocalPosition.y - a.y); }
            set { var a = AnchorReference(); localPosition = new Vector3(a.x + value.x, a.y + value.y, m_LocalPosition.z); }
        }
        public Rect rect
        {
            get
            {
                Vector2 s = m_SizeDelta;
                if (m_Parent is RectTransform pr)
                {
                    Rect r = pr.rect;
                    s = new Vector2(s.x + r.width * (m_AnchorMax.x - m_AnchorMin.x), s.y + r.height * (m_AnchorMax.y - m_AnchorMin.y));
                }
                return new Rect(-m_Pivot.x * s.x, -m_Pivot.y * s.y, s.x, s.y);
            }
        }
        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot); }
            set
            {
                Vector2 d = value - offsetMin;
                m_SizeDelta -= d;
                anchoredPosition += Vector2.Scale(d, Vector2.one - m_Pivot);
            }
        }
        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot); }
            set
            {
                Vector2 d = value - offsetMax;
                m_SizeDelta += d;
                anchoredPosition += Vector2.Scale(d, m_Pivot);
            }
        }
        /// <summary>
        /// A null array, or one shorter than four, throws here. Unity instead logs an error and
        /// returns without writing any corners.
        /// </summary>
        public void GetWorldCorners(Vector3[] corners)
        {
            Rect r = rect;
            corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0f));
            corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0f));
            corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0f));
            corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0f));
        }

        internal override void EngineCopyFrom(Component source, Func<Object, Object> remap)
        {
            base.EngineCopyFrom(source, remap);
            var s = source as RectTransform;
            if (s == null) return;
            m_AnchorMin = s.m_AnchorMin; m_AnchorMax = s.m_AnchorMax; m_SizeDelta = s.m_SizeDelta; m_Pivot = s.m_Pivot;
        }
    }
}
