// Stand-in for small UnityEngine types: LayerMask (Unity's builtin layer names plus host-registered ones), HideFlags,
// SendMessageOptions, ISerializationCallbackReceiver and UnityException.
using System;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly string[] s_Builtin = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };
        static string[] s_Names = (string[])s_Builtin.Clone();
        int m_Mask;

        public int value { get { return m_Mask; } set { m_Mask = value; } }
        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }

        public static string LayerToName(int layer) { return layer >= 0 && layer < s_Names.Length ? s_Names[layer] ?? "" : ""; }
        public static int NameToLayer(string layerName) { return Array.IndexOf(s_Names, layerName); }
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) mask |= 1 << l; }
            return mask;
        }

        /// <summary>Host: names a user layer (Unity's project settings; 6..31).</summary>
        public static void SetLayerName(int layer, string name)
        {
            if (layer >= s_Names.Length) Array.Resize(ref s_Names, 32);
            s_Names[layer] = name;
        }
        internal static void ResetState() { s_Names = (string[])s_Builtin.Clone(); }
    }

    [Flags]
    public enum HideFlags
    {
        None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8,
        DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61,
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }
}
