/*
 * Writes m_LimitBox into the "_Rect" vector of the material taken from the MeshRenderer's
 * r.material inside Run at Start. Because r.material yields a per-renderer instance, OnDestroy
 * destroys that instance with DestroyImmediate, which also works in edit mode.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class SvgBoxRect : AdvancedMonoBehaviour
{
    [SerializeField] protected Vector4 m_LimitBox;

    protected Material m_Material;

    public override void Start()
    {
        Run<MeshRenderer>(r =>
        {
            m_Material = r.material;
            m_Material.SetVector("_Rect", m_LimitBox);
        });
    }

    protected void OnDestroy()
    {
        if (m_Material != null)
        {
            DestroyImmediate(m_Material);
            m_Material = null;
        }
    }
}
