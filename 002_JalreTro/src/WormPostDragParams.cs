/*
 * Holds the curve plus the position its end should move to after a drag.
 */
using UnityEngine;

public class WormPostDragParams : WormDragParams 
{
    public Vector3 m_MovePosition;
    
    public WormPostDragParams(BezierCurve c, Vector3 v) : base(c)
    {
        m_Curve = c;
        m_MovePosition = v;
    }
}
