/*
 * Inspector data read by PutosManager: a sprite type, an expression, candidate sprites and a scale
 * range.
 */
using UnityEngine;

public class PutosManagerEntity : MonoBehaviour
{
    public PutosSpriteType m_Type;
    public ExpressionType m_Emotion;
    public Sprite[] m_Sprites;
    public float m_MinScale;
    public float m_MaxScale;
}
