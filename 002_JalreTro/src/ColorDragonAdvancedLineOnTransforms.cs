/*
 * A dragon body line that takes the dragon's colours. Like DragonSpriteConverter it has a
 * secondary colour type, which tells ColorDragonCharacter which palette the second colour comes
 * from. SetColors tints the line from the main colour at its start to the second colour at its
 * end.
 */
using UnityEngine;

public class ColorDragonAdvancedLineOnTransforms : AdvancedLineOnTransforms
{
    [SerializeField]
    protected DragonViewType m_SecColorType;

    public DragonViewType GetSecColorType()
    {
        return m_SecColorType;
    }

    public void SetColors(Color c1, Color c2)
    {
        m_LineRenderer.startColor = c1;
        m_LineRenderer.endColor = c2;
    }
}
