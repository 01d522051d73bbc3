// Stand-in for UnityEngine's Camera: view settings plus real orthographic and perspective projection from the camera transform and Screen size; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float depth;
        public int cullingMask = -1;
        public RenderTexture targetTexture;
        Rect m_Rect = new Rect(0f, 0f, 1f, 1f);
        float m_Aspect = -1f;

        static List<Camera> Enabled()
        {
            var list = new List<Camera>();
            foreach (var c in FindObjectsOfType<Camera>()) if (c != null && c.isActiveAndEnabled) list.Add(c);
            return list;
        }

        /// <summary>First enabled camera tagged "MainCamera"; else the first enabled camera.</summary>
        public static Camera main
        {
            get
            {
                var all = Enabled();
                foreach (var c in all) if (c.CompareTag("MainCamera")) return c;
                // Unity returns null when no enabled camera is tagged "MainCamera"; this stub
                // falls back to the first enabled camera instead.
                return all.Count > 0 ? all[0] : null;
            }
        }
        public static Camera[] allCameras => Enabled().ToArray();

        public Rect rect { get => m_Rect; set => m_Rect = value; }
        float TargetW => targetTexture != null ? targetTexture.width : Screen.width;
        float TargetH => targetTexture != null ? targetTexture.height : Screen.height;
        public Rect pixelRect
        {
            get => new Rect(m_Rect.x * TargetW, m_Rect.y * TargetH, m_Rect.width * TargetW, m_Rect.height * TargetH);
            set => rect = new Rect(value.x / TargetW, value.y / TargetH, value.width / TargetW, value.height / TargetH);
        }
        public float aspect
        {
            get { if (m_Aspect > 0f) return m_Aspect; var p = pixelRect; return p.height > 0f ? p.width / p.height : 1f; }
            set => m_Aspect = value;
        }

        float TanHalf => MathF.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        // Camera space: local to the camera transform (position and rotation, no scale), looking along +z.
        Vector3 ToCamera(Vector3 world) => Quaternion.Inverse(transform.rotation) * (world - transform.position);
        Vector3 FromCamera(Vector3 local) => transform.position + transform.rotation * local;

        /// <summary>Whether some of the world-space box lies in the view, between the clip planes.</summary>
        internal bool Sees(Bounds b)
        {
            Vector3 mn = b.min, mx = b.max;
            float x0 = float.MaxValue, x1 = float.MinValue, y0 = float.MaxValue, y1 = float.MinValue;
            for (int i = 0; i < 8; i++)
            {
                var v = WorldToViewportPoint(new Vector3((i & 1) == 0 ? mn.x : mx.x, (i & 2) == 0 ? mn.y : mx.y, (i & 4) == 0 ? mn.z : mx.z));
                if (v.z < nearClipPlane || v.z > farClipPlane) continue;
                x0 = Math.Min(x0, v.x); x1 = Math.Max(x1, v.x); y0 = Math.Min(y0, v.y); y1 = Math.Max(y1, v.y);
            }
            return x0 <= 1f && x1 >= 0f && y0 <= 1f && y1 >= 0f;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 c = ToCamera(position);
            float hw, hh;
            if (orthographic) { hh = orthographicSize; hw = hh * aspect; }
            else { float d = Mathf.Abs(c.z) < 1e-7f ? 1e-7f : c.z; hh = d * TanHalf; hw = hh * aspect; }
            return new Vector3(c.x / hw * 0.5f + 0.5f, c.y / hh * 0.5f + 0.5f, c.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float hh = orthographic ? orthographicSize : position.z * TanHalf, hw = hh * aspect;
            return FromCamera(new Vector3((position.x * 2f - 1f) * hw, (position.y * 2f - 1f) * hh, position.z));
        }
        public Vector3 ViewportToScreenPoint(Vector3 p)
        {
            var r = pixelRect;
            return new Vector3(r.x + p.x * r.width, r.y + p.y * r.height, p.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 p)
        {
            var r = pixelRect;
            return new Vector3(r.width != 0f ? (p.x - r.x) / r.width : 0f, r.height != 0f ? (p.y - r.y) / r.height : 0f, p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 position) => ViewportToScreenPoint(WorldToViewportPoint(position));
        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));
        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 dir = orthographic ? transform.rotation * Vector3.forward : (origin - transform.position).normalized;
            return new Ray(origin, dir);
        }
        public Ray ScreenPointToRay(Vector3 position) => ViewportPointToRay(ScreenToViewportPoint(position));
    }
}
