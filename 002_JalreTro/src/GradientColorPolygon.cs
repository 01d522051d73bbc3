/*
 * Colours vertices by a vertical gradient between the heights of m_From and m_To, clamped to that
 * range.
 */
using UnityEngine;

public class GradientColorPolygon : ColorPolygon
{
    [SerializeField]protected Transform m_From;
    [SerializeField]protected Transform m_To;

    protected override Color GetColor(Vector3 position)
    {
        if (m_From == null || m_To == null)
        {
            return Color.white;
        }

        float up = m_From.position.y;
        float down = m_To.position.y;
        float yPos = position.y;

        if (yPos > up) yPos = up;
        if (yPos < down) yPos = down;

        // Progress is 1 at m_From and 0 at m_To. For example, top 2, bottom 0 and y 0.5 give 0.25,
        // so the result is a quarter of the first colour and three quarters of the second.
        var progress = (yPos - down) / (up - down);

        var result = Color.white;

        if (m_Colors != null && m_Colors.Count > 0)
        {
            if (m_Colors.Count == 1)
            {
                result = m_Colors[0];
            }
            else
            {
                result = progress * m_Colors[0] + (1 - progress) * m_Colors[1];
            }
        }

        return result;
    }
}
