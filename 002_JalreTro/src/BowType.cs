/*
 * Exposes the element type set on the bow in the inspector.
 */
using UnityEngine;

public class BowType : MonoBehaviour
{
    [SerializeField]
    private ArrowElementType m_BowElement;

    public ArrowElementType GetBowType()
    {
        return m_BowElement;
    }
}
