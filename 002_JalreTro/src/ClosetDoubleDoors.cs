/*
 * Turns the doors' open state into the corner pair that bounds what the closet shows and hands it
 * to the resolution camera and clip container, each optional. Both doors open use the full box,
 * one open door swaps one corner for its alternate, and none passes m_LeftBottom as both corners,
 * which hides every clip entity, while button scrolling is turned off.
 */
using UnityEngine;

public class ClosetDoubleDoors : DoubleDoors
{
    [SerializeField] protected Transform m_LeftBottom;
    [SerializeField] protected Transform m_RightTop;
    [SerializeField] protected Transform m_LeftAlternate;
    [SerializeField] protected Transform m_RightAlternate;
    [SerializeField] protected CameraSetResolution m_Resolution;
    [SerializeField] protected CameraClipContainer m_Container;
    [SerializeField] protected Closet m_Closet;

    public override void SetState(ClosetDoubleDoorsState state)
    {
        Transform lb = m_LeftBottom;
        Transform rt = m_RightTop;

        switch (state)
        {
            case ClosetDoubleDoorsState.None: 
                {
                    lb = m_LeftBottom;
                    rt = m_LeftBottom;
                } break;
            case ClosetDoubleDoorsState.Both: 
                {
                    lb = m_LeftBottom;
                    rt = m_RightTop;
                } break;
            case ClosetDoubleDoorsState.Left: 
                {
                    lb = m_LeftBottom;
                    rt = m_RightAlternate;
                } break;
            case ClosetDoubleDoorsState.Right: 
                {
                    lb = m_LeftAlternate;
                    rt = m_RightTop;
                } break;
        }

        m_Resolution?.SetTransforms(lb, rt);
        m_Container?.SetTransforms(lb, rt);
        m_Closet?.ButtonScrollingEnabled(state != ClosetDoubleDoorsState.None);
    }
}
