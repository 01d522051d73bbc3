/*
 * Colours the antialiased polygon along the line from m_From to m_To, and falls back to the plain
 * colour when either transform is missing.
 */
using UnityEngine;

public class GradientColorPolygonAntialiased : ColorPolygonAntialiased
{
    [SerializeField]protected Transform m_From;
    [SerializeField]protected Transform m_To;

    protected override Color GetColor(Vector3 position)
    {
        if (m_From == null || m_To == null)
        {
            return base.GetColor(position);
        }

        var p1 = m_From.position;
        var p2 = m_To.position;
        var axis = p2 - p1;
        var measurable = position - p1;

        var nop = measurable / axis.magnitude;
        axis = axis / axis.magnitude;

        // Progress is 1 minus the clamped xy fraction along the axis. For example, from (0,0) to
        // (4,0), a point at (1,3) projects to 0.25, which gives a progress of 0.75.
        var progress = 1 - Mathf.Clamp(Vector2.Dot(nop, axis), 0, 1);

        var result = base.GetColor(position);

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
