/*
 * A diamond is built from a shape number, a colour and a size. Its visual is a prefab loaded from
 * Resources by shape and colour name and placed under the scale transform; the size scales that
 * transform relative to an initial scale. Random creation, the inspector button and state restore
 * all go through CreateDiamond and then ChangeSize. The colour enum also maps to a fixed tint used
 * by other effects, and the saved state stores all three values as ints.
 */
using Sirenix.OdinInspector;
using System;
using UnityEngine;

public class DiamondMicroSaveData : StateMicroSaveData
{
    public int Shape;
    public int Color;
    public int Size;
}

public class Diamond : InteractableObject
{
    public enum DiamondColors
    {
        Purple,
        Green,
        Yellow,
        Red,
        Blue,
        Turq,
    }

    public enum DiamondSize
    {
        Small,
        Normal,
        Big,
    }

    [SerializeField]
    protected int m_DiamondShape = 1;
    [SerializeField]
    protected DiamondSize m_DiamondSize = DiamondSize.Normal;
    [SerializeField]
    protected float m_InitialScale;

    [SerializeField]
    protected DiamondColors m_DiamondColor;
    [SerializeField]
    protected Transform m_Scale;

    protected GameObject m_Shape;

    /// <summary>
    /// Upper bound for shape numbers; valid shapes run from 1 up to this value.
    /// </summary>
    public static int Size_Count = 10;

    public void CreateRandomDiamond()
    {
        var arr = (DiamondColors[])Enum.GetValues(typeof(DiamondColors));
        // Modulo over the enum values array lets any colour be picked.
        DiamondColors randomColor = arr[UnityEngine.Random.Range(0, 1000000) % arr.Length];
        // Int Range excludes the maximum, so random shapes run 1 to Size_Count.
        int randomShape = UnityEngine.Random.Range(1, Size_Count + 1);

        CreateDiamond(randomShape, randomColor);

        var arr2 = (DiamondSize[])Enum.GetValues(typeof(DiamondSize));
        DiamondSize randomSize = arr2[UnityEngine.Random.Range(0, 1000000) % arr2.Length];
        ChangeSize(randomSize);
    }

    [Button("Create visualization")]
    public void CreateVisualization()
    {
        CreateDiamond(m_DiamondShape, m_DiamondColor);
        ChangeSize(m_DiamondSize);
    }

    public void CreateDiamond(int shape, DiamondColors color)
    {
        // Example: shape 0 becomes 1 and shape 12 becomes 10.
        m_DiamondShape = Mathf.Clamp(shape, 1, Size_Count);
        m_DiamondColor = color;
        if (m_Shape != null)
        {
            // The previous visual is removed so only one shape child exists at a time.
            GameObjectHelper.SafeDestroyObject(m_Shape);
        }

        // The path has the form DiamondShapes/Diamond_3_Green, and a prefab must exist there for
        // every shape and colour pair.
        m_Shape = Instantiate(Resources.Load("DiamondShapes/Diamond_" + m_DiamondShape + "_" + m_DiamondColor.ToString()), m_Scale) as GameObject;
    }

    public void ChangeSize(DiamondSize s)
    {
        m_DiamondSize = s;

        switch (m_DiamondSize)
        {
            case DiamondSize.Small:
                // Small is 0.75 and Big 1.5 times the initial scale; with an initial scale of 2
                // the sizes are 1.5, 2 and 3.
                m_Scale.localScale = Vector3.one * 0.75f * m_InitialScale;
                break;
            case DiamondSize.Normal:
                m_Scale.localScale = Vector3.one * m_InitialScale;
                break;
            case DiamondSize.Big:
                m_Scale.localScale = Vector3.one * 1.5f * m_InitialScale;
                break;
        }
    }

    public DiamondSize GetSize()
    {
        return m_DiamondSize;
    }

    public int GetShape()
    {
        return m_DiamondShape;
    }

    public DiamondColors GetColor()
    {
        return m_DiamondColor;
    }

    public Color GetColorStruct()
    {
        switch (GetColor())
        {
            case DiamondColors.Blue:
                return new Color32(47, 226, 255, 255);
            case DiamondColors.Green:
                return new Color32(188, 255, 28, 255);
            case DiamondColors.Purple:
                return new Color32(255, 113, 248, 255);
            case DiamondColors.Red:
                return new Color32(255, 117, 79, 255);
            case DiamondColors.Turq:
                return new Color32(40, 255, 215, 255);
            case DiamondColors.Yellow:
                return new Color32(255, 238, 28, 255);
        }

        // Only reached for a value outside the enum.
        return Color.white;
    }

    public override StateMicroSaveData GetState()
    {
        return new DiamondMicroSaveData()
        {
            Size = (int)m_DiamondSize,
            Shape = m_DiamondShape,
            Color = (int)m_DiamondColor,
        };
    }

    public override void ApplyState(StateMicroSaveData data)
    {
        var diamondData = (DiamondMicroSaveData)data;
        m_DiamondSize = (DiamondSize)diamondData.Size;
        // The loaded shape is clamped again inside CreateDiamond.
        m_DiamondShape = diamondData.Shape;
        m_DiamondColor = (DiamondColors)diamondData.Color;

        CreateDiamond(m_DiamondShape, m_DiamondColor);
        ChangeSize(m_DiamondSize);
    }
}
