// Stand-in for Sirenix Odin Inspector (Sirenix.OdinInspector): the inspector
// attributes the game puts on members (no effect outside the editor) and SerializedScriptableObject.
using System;

namespace Sirenix.OdinInspector
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class ButtonAttribute : Attribute
    {
        public string Name;
        public ButtonAttribute() { }
        public ButtonAttribute(string name) { Name = name; }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class FoldoutGroupAttribute : Attribute
    {
        /// <summary>
        /// Ignores its arguments in this stub, unlike Odin, whose group attributes keep the group
        /// name and order for the inspector to lay members out.
        /// </summary>
        public FoldoutGroupAttribute(string groupName, float order = 0f) { }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class HorizontalGroupAttribute : Attribute
    {
        public HorizontalGroupAttribute(string group, float width = 0f, int marginLeft = 0, int marginRight = 0, float order = 0f) { }
        public HorizontalGroupAttribute(float width = 0f, int marginLeft = 0, int marginRight = 0, float order = 0f) { }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class VerticalGroupAttribute : Attribute
    {
        public VerticalGroupAttribute(string groupId, float order = 0f) { }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class TabGroupAttribute : Attribute
    {
        public TabGroupAttribute(string tab, bool useFixedHeight = false, float order = 0f) { }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class HideLabelAttribute : Attribute { }

    /// <summary>A ScriptableObject that Odin serializes; here plain Unity serialization.</summary>
    public abstract class SerializedScriptableObject : UnityEngine.ScriptableObject { }
}
