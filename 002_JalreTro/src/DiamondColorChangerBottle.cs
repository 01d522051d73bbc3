/*
 * A bottle that sends its colour pair and colour type to the vat when tapped, as long as the vat
 * is not busy, and plays its pour animation. It goes back to the idle flow animation whenever it
 * is enabled.
 */
using UnityEngine;

public class DiamondColorChangerBottle : InteractableObject
{
    [SerializeField]
    protected DiamondColorChanger m_Changer;
    [SerializeField]
    protected Color m_FrontColor;
    [SerializeField]
    protected Color m_BackColor;
    [SerializeField]
    protected Animation m_Animation;
    [SerializeField]
    protected Diamond.DiamondColors m_ColorType;

    private const string m_IdleAnimation = "WaterFlowIdle";
    private const string m_FlowAnimation = "WaterFlowStart";

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        base.ActionDown(mousePosition, index);

        // Taps made while the vat reports a change in progress are ignored, so only one change
        // runs at a time.
        if (!m_Changer.IsInProgress())
        {
            m_Changer.ChangeColor(m_FrontColor, m_BackColor, m_ColorType);
            m_Animation.Play(m_FlowAnimation);
        }
    }

    void OnEnable()
    {
        m_Animation.Play(m_IdleAnimation);
    }
}
