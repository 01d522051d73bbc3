// Stand-in for UnityEngine's Renderer family (Renderer, SpriteRenderer, MeshRenderer, SkinnedMeshRenderer, LineRenderer, TrailRenderer), Material, Shader, TextMesh, Gizmos and the rendering enums: state only, nothing is drawn; renderers send OnBecameVisible/OnBecameInvisible as cameras start or stop seeing them.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
    public enum LightProbeUsage { Off = 0, BlendProbes = 1, UseProxyVolume = 2, CustomProvided = 4 }
    public enum ReflectionProbeUsage { Off = 0, BlendProbes = 1, BlendProbesAndSkybox = 2, Simple = 3 }
    public enum IndexFormat { UInt16 = 0, UInt32 = 1 }
}

namespace UnityEngine
{
    using UnityEngine.Rendering;

    public enum MotionVectorGenerationMode { Camera = 0, Object = 1, ForceNoMotion = 2 }
    public enum SpriteDrawMode { Simple = 0, Sliced = 1, Tiled = 2 }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

        /// <summary>Every name resolves (one shared placeholder shader per name).</summary>
        public static Shader Find(string name)
        {
            // Unity returns null when no shader has the given name; here any non-null name makes a
            // new Shader and caches it, so repeated calls with one name give the same object.
            if (name == null) return null;
            if (!s_Shaders.TryGetValue(name, out var s)) s_Shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        Dictionary<string, object> m_Props = new Dictionary<string, object>();
        HashSet<string> m_Keywords = new HashSet<string>();
        int m_RenderQueue = -1;
        public Shader shader;

        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source) { name = source.name; CopyPropertiesFromMaterial(source); }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            shader = mat.shader; m_RenderQueue = mat.m_RenderQueue;
            m_Props = new Dictionary<string, object>(mat.m_Props); m_Keywords = new HashSet<string>(mat.m_Keywords);
        }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
        public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }

        /// <summary>True for properties that were set and for the colour and main texture every sprite/unlit shader has.</summary>
        public bool HasProperty(string name) => name == "_Color" || name == "_MainTex" || m_Props.ContainsKey(name);

        /// <summary>
        /// HasProperty and these getters look only at values set on this material, falling back to
        /// fixed defaults; Unity reads the shader's declared properties, so an unset property there
        /// has the shader's default value.
        /// </summary>
        T Get<T>(string n, T def) => m_Props.TryGetValue(n, out var v) && v is T t ? t : def;
        public void SetFloat(string name, float value) => m_Props[name] = value;
        public float GetFloat(string name) => Get(name, 0f);
        public void SetColor(string name, Color value) => m_Props[name] = value;
        public Color GetColor(string name) => Get(name, name == "_Color" ? Color.white : default(Color));
        public void SetVector(string name, Vector4 value) => m_Props[name] = value;
        public void SetTexture(string name, Texture value) => m_Props[name] = value;
        public Texture GetTexture(string name) => Get<Texture>(name, null);
        public void SetTextureOffset(string name, Vector2 value) => m_Props[name + "@offset"] = value;
        public Vector2 GetTextureOffset(string name) => Get(name + "@offset", Vector2.zero);
        public void SetTextureScale(string name, Vector2 value) => m_Props[name + "@scale"] = value;
        public Vector2 GetTextureScale(string name) => Get(name + "@scale", Vector2.one);
    }

    public class Renderer : Component
    {
        static Material s_Default;
        bool m_Enabled = true;
        Material[] m_Materials;
        bool[] m_Instanced;
        public ShadowCastingMode shadowCastingMode = ShadowCastingMode.On;
        public bool receiveShadows = true;
        public LightProbeUsage lightProbeUsage = LightProbeUsage.BlendProbes;
        public ReflectionProbeUsage reflectionProbeUsage = ReflectionProbeUsage.BlendProbes;
        public MotionVectorGenerationMode motionVectorGenerationMode = MotionVectorGenerationMode.Object;
        public bool allowOcclusionWhenDynamic = true;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }

        bool m_Seen;
        static int s_CamerasFrame = -1;
        static Camera[] s_Cameras;
        /// <summary>As the engine does after culling: OnBecameVisible/OnBecameInvisible to the object's scripts when an
        /// enabled camera whose culling mask holds the layer starts or stops seeing the bounds.</summary>
        internal override void EngineTick(float deltaTime)
        {
            if (s_CamerasFrame != Time.frameCount) { s_CamerasFrame = Time.frameCount; s_Cameras = Camera.allCameras; }
            bool seen = false;
            Bounds? b = null; // worked out once, for the first camera that needs it
            if (m_Enabled) foreach (var c in s_Cameras) if (c != null && (c.cullingMask & (1 << gameObject.layer)) != 0 && c.Sees(b ??= bounds)) { seen = true; break; }
            if (seen == m_Seen) return;
            m_Seen = seen;
            SendMessage(seen ? "OnBecameVisible" : "OnBecameInvisible", SendMessageOptions.DontRequireReceiver);
        }

        internal virtual Material DefaultMaterial => s_Default ??= new Material(Shader.Find("Standard")) { name = "Default-Material" };
        Material[] Slots => m_Materials ??= new[] { DefaultMaterial };

        public Material sharedMaterial
        {
            get => Slots.Length > 0 ? Slots[0] : null;
            set { if (Slots.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; if (m_Instanced != null) m_Instanced[0] = false; }
        }
        Material Instance(int i)
        {
            if (m_Instanced == null || m_Instanced.Length != Slots.Length) Array.Resize(ref m_Instanced, Slots.Length);
            if (!m_Instanced[i] && m_Materials[i] != null)
            {
                m_Materials[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
                m_Instanced[i] = true;
            }
            return m_Materials[i];
        }
        /// <summary>This renderer's own copy of its first material (made on first access, as Unity does).</summary>
        public Material material { get => Slots.Length > 0 ? Instance(0) : null; set => sharedMaterial = value; }

        internal override void EngineCopyFrom(Component source, Func<Object, Object> remap)
        {
            base.EngineCopyFrom(source, remap); // the material array arrives as a fresh copy
            m_Instanced = null;
        }

        /// <summary>Local-space bounds of what is drawn; null when nothing is.</summary>
        internal virtual Bounds? LocalBounds() => null;
        internal virtual bool BoundsInWorld => false;
        public Bounds bounds
        {
            get
            {
                var lb = LocalBounds();
                if (lb == null) return new Bounds(transform.position, Vector3.zero);
                return BoundsInWorld ? lb.Value : TransformBounds(transform, lb.Value);
            }
        }
        internal static Bounds TransformBounds(Transform t, Bounds b)
        {
            Matrix4x4 m = t.localToWorldMatrix;
            Vector3 mn = b.min, mx = b.max;
            var pts = new Vector3[8];
            for (int i = 0; i < 8; i++)
                pts[i] = m.MultiplyPoint3x4(new Vector3((i & 1) == 0 ? mn.x : mx.x, (i & 2) == 0 ? mn.y : mx.y, (i & 4) == 0 ? mn.z : mx.z));
            return BoundsOf(pts, 8);
        }
        internal static Bounds BoundsOf(IList<Vector3> pts, int count)
        {
            if (count == 0) return new Bounds(Vector3.zero, Vector3.zero);
            Vector3 mn = pts[0], mx = pts[0];
            for (int i = 1; i < count; i++)
            {
                var p = pts[i];
                mn = new Vector3(Math.Min(mn.x, p.x), Math.Min(mn.y, p.y), Math.Min(mn.z, p.z));
                mx = new Vector3(Math.Max(mx.x, p.x), Math.Max(mx.y, p.y), Math.Max(mx.z, p.z));
            }
            return new Bounds((mn + mx) * 0.5f, mx - mn);
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        static Material s_SpriteDefault;
        Vector2 m_Size = Vector2.one;
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;
        public SpriteDrawMode drawMode;
        internal override Material DefaultMaterial => s_SpriteDefault ??= new Material(Shader.Find("Sprites/Default")) { name = "Sprites-Default" };
        /// <summary>The drawn size: the sprite's size in Simple mode, the set size when sliced or tiled.</summary>
        public Vector2 size
        {
            get => drawMode == SpriteDrawMode.Simple && sprite != null ? (Vector2)sprite.bounds.size : m_Size;
            set => m_Size = value;
        }
        internal override Bounds? LocalBounds()
        {
            if (sprite == null) return null;
            var b = sprite.bounds;
            Vector3 c = b.center, s = drawMode != SpriteDrawMode.Simple ? new Vector3(m_Size.x, m_Size.y, b.size.z) : b.size;
            return new Bounds(new Vector3(flipX ? -c.x : c.x, flipY ? -c.y : c.y, c.z), s);
        }
    }

    public class MeshRenderer : Renderer
    {
        /// <summary>The mesh's bounds, or a TextMesh's text: one row per line, each character characterSize high and half as wide.</summary>
        internal override Bounds? LocalBounds()
        {
            // Unity measures a TextMesh from its font's glyphs and its anchor and alignment
            // settings; this fixed estimate, centred on the local origin, can differ from it in
            // both size and position.
            var f = GetComponent<MeshFilter>();
            if (f != null && f.sharedMesh != null) return f.sharedMesh.bounds;
            var t = GetComponent<TextMesh>();
            if (t == null || string.IsNullOrEmpty(t.text)) return null;
            string[] lines = t.text.Split('\n');
            int w = 0;
            foreach (var l in lines) w = Math.Max(w, l.Length);
            return new Bounds(Vector3.zero, new Vector3(w * 0.5f * t.characterSize, lines.Length * t.characterSize * t.lineSpacing, 0f));
        }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        Bounds? m_LocalBounds;
        public Bounds localBounds { get => m_LocalBounds ?? (sharedMesh != null ? sharedMesh.bounds : default(Bounds)); set => m_LocalBounds = value; }
        internal override Bounds? LocalBounds() => sharedMesh != null || m_LocalBounds != null ? localBounds : (Bounds?)null;
    }

    public sealed class LineRenderer : Renderer
    {
        Vector3[] m_Buffer = { Vector3.zero, Vector3.forward };
        int m_Count = 2;
        public float startWidth = 1f, endWidth = 1f, widthMultiplier = 1f;
        public AnimationCurve widthCurve = new AnimationCurve();
        public Color startColor = Color.white, endColor = Color.white;
        public bool useWorldSpace = true, loop, generateLightingData;

        void Ensure(int n) { if (m_Buffer.Length < n) Array.Resize(ref m_Buffer, n); }
        public int positionCount { get => m_Count; set { m_Count = Math.Max(0, value); Ensure(m_Count); } }
        public void SetPosition(int index, Vector3 position) { if (index >= 0 && index < m_Count) m_Buffer[index] = position; }
        public Vector3 GetPosition(int index) => index >= 0 && index < m_Count ? m_Buffer[index] : Vector3.zero;
        /// <summary>Stores all given points; positionCount decides how many are drawn.</summary>
        public void SetPositions(Vector3[] positions) { Ensure(positions.Length); Array.Copy(positions, m_Buffer, positions.Length); }
        internal override bool BoundsInWorld => useWorldSpace;
        internal override Bounds? LocalBounds() => m_Count > 0 ? BoundsOf(m_Buffer, m_Count) : (Bounds?)null;
    }

    public sealed class TrailRenderer : Renderer
    {
        public float time = 5f, startWidth = 1f, endWidth = 1f, widthMultiplier = 1f, minVertexDistance = 0.1f;
        /// <summary>
        /// Nothing is recorded as the object moves, so there are no points for Clear to remove; in
        /// Unity it erases every point of the trail drawn so far.
        /// </summary>
        public void Clear() { }
    }

    public sealed class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
        public float characterSize = 1f, lineSpacing = 1f, tabSize = 4f, offsetZ;
    }

    public static class Gizmos
    {
        public static Color color = Color.white;
        /// <summary>
        /// Both draw nothing here; in Unity they draw in the Scene view when called from
        /// OnDrawGizmos or OnDrawGizmosSelected.
        /// </summary>
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
