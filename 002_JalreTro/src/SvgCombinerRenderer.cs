using UnityEngine;
using Sirenix.OdinInspector;
#if UNITY_EDITOR
using UnityEditor;
using UnityEditor.Rendering;
#endif

[ExecuteInEditMode]
public class SvgCombinerRenderer : MonoBehaviour
{
    public static string Destination = "Intro";
    public string m_AssetName;
    public int m_AssetId;
    public string m_GuiId;

    [Button("Unpack")]
    public void UPK()
    {
        Unpack();
    }

    protected void Unpack()
    {
    }
}
