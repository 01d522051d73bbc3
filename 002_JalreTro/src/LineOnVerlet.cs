/*
 * Builds the same Hermite chain as LineOnTransforms, but with one sample count for every segment,
 * z held flat per segment, and an option to work in m_LocalizationTransform's local space. Each
 * LateUpdate it reads positions, converts them if needed, samples n - 3 segments and pushes them
 * to the LineRenderer. SetScale and SetFlip adjust width and vertical texture mapping at run time.
 * The inspector Convert button replaces this component with a LineOnTransforms.
 */
using UnityEngine;
using Sirenix.OdinInspector;

[ExecuteInEditMode]
public class LineOnVerlet : AdvancedMonoBehaviour
{
    [SerializeField]
    protected float m_Tension, m_Bias;
    [SerializeField]
    protected int m_HermitePointsCount;
    [SerializeField]
    protected Transform m_LocalizationTransform;
    [SerializeField]
    protected Transform[] m_Transforms;
    [SerializeField]
    protected LineRenderer m_LineRenderer;
    [SerializeField]
    protected Material m_Material;
    [SerializeField]
    protected bool m_FlipInvert;
    [SerializeField]
    protected Vector2 m_FlipTrue;
    [SerializeField]
    protected Vector2 m_FlipFalse;
    [SerializeField]
    protected bool m_UseWorldPositions = true;
    protected Vector3[] m_Result = new Vector3[0];
    protected Vector3[] m_Input = new Vector3[0];
    /// <summary>
    /// Width captured in Start; SetScale always multiplies from it, so repeated calls do not
    /// compound.
    /// </summary>
    protected float m_Width;

    public override void Start()
    {
        m_Width = m_LineRenderer.startWidth;
    }

    public void SetScale(float s)
    {
        m_LineRenderer.startWidth = m_Width * s;
    }

    public void SetFlip(bool f)
    {
        // m_FlipInvert swaps which of the two presets each flag value selects.
        if (m_FlipInvert)
        {
            f = !f;
        }

        Vector2 offset = m_Material.mainTextureOffset;
        Vector2 mul = m_Material.mainTextureScale;
        // Each preset stores the y scale in x and the y offset in y, and the x scale and offset
        // are kept; the Material object itself is changed, so every renderer sharing it flips too.
        if (f)
        {
            mul.y = m_FlipTrue.x;
            offset.y = m_FlipTrue.y;
        }
        else
        {          
            mul.y = m_FlipFalse.x;
            offset.y = m_FlipFalse.y;
        }

        m_Material.mainTextureOffset = offset;
        m_Material.mainTextureScale = mul;
    }

    public void Rebuild()
    {
        if (m_Transforms.Length != m_Input.Length)
            m_Input = new Vector3[m_Transforms.Length];

        for (int i = 0; i < m_Transforms.Length; i++)
        {
            m_Input[i] = m_Transforms[i].position;
        }

        // In local mode positions are converted into m_LocalizationTransform's space and the
        // renderer stops using world space, so the line moves with that transform.
        if (!m_UseWorldPositions)
        {
            for (int i = 0; i < m_Input.Length; i++)
            {
                m_Input[i] = m_LocalizationTransform.InverseTransformPoint(m_Input[i]);
            }
        }

        int segments = m_Input.Length - 3;
        // No closing point here: seven transforms and 8 samples give 4 * 8 = 32 positions, the
        // last at t = 7/8 of the final segment.
        int resultCount = segments * m_HermitePointsCount;
        if (resultCount != m_Result.Length)
            m_Result = new Vector3[resultCount];

        float invHPC = 1.0f / m_HermitePointsCount;

        int last = 0;
        for (int i = 0; i < segments; i++)
        {
            for (int j = 0; j < m_HermitePointsCount; j++)
            {
                float t = j * invHPC;
                m_Result[last].x = Geometry.Hermite(m_Input[i].x, m_Input[i + 1].x, m_Input[i + 2].x, m_Input[i + 3].x, t, m_Tension, m_Bias);
                m_Result[last].y = Geometry.Hermite(m_Input[i].y, m_Input[i + 1].y, m_Input[i + 2].y, m_Input[i + 3].y, t, m_Tension, m_Bias);
                // Z is held at the segment's first input, so each segment lies flat.
                m_Result[last].z = m_Input[i].z;
                last++;
            }
        }

        m_LineRenderer.useWorldSpace = m_UseWorldPositions;
        m_LineRenderer.SetPositions(m_Result);
        m_LineRenderer.positionCount = m_Result.Length;
    }

    public Vector3 GetPreEndPosition()
    {
        if (m_Transforms.Length != m_Input.Length)
            m_Input = new Vector3[m_Transforms.Length];

        // Reads world positions from the last four transforms in either mode and evaluates the
        // final segment at t = 0.5.
        int start = m_Input.Length - 4;
        for (int i = start; i < m_Transforms.Length; i++)
        {
            m_Input[i] = m_Transforms[i].position;
        }

        float last = 0.5f;
        return Geometry.Hermite3D(m_Input, start, last, m_Tension, m_Bias);
    }

    protected void LateUpdate()
    {
        Rebuild();
    }

    [Button("Convert to Line of transforms")]
    protected void Convert()
    {
        // The new LineOnTransforms receives tension, bias, default sample count, renderer and
        // transform list; this component is then removed at once.
        LineOnTransforms line = gameObject.AddComponent<LineOnTransforms>();
        line.m_Bias = m_Bias;
        line.m_HermitePointsCount = m_HermitePointsCount;
        line.m_LineRenderer = m_LineRenderer;
        line.m_Tension = m_Tension;
        line.m_Transforms = m_Transforms;
        DestroyImmediate(this);
    }
}
