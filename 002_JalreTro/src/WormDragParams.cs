/*
 * Carries the worm's Bézier curve to a placement model.
 */
using UnityEngine;

public class WormDragParams : PlacementModelBaseParams 
{
    public BezierCurve m_Curve;

    public WormDragParams(BezierCurve c)
    {
        m_Curve = c;
    }
}
