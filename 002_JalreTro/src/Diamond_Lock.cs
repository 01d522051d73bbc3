/*
 * A slot that accepts a Diamond matching the set shape and size, and the set colour unless colour
 * checking is off. With m_AnyDiamond, anything passing the base test is accepted. A snap lights
 * the flickering lamp and zigzags in the diamond's colour and dismisses the hint. Effects and
 * release make the linked doors re-check non-silently, and release and reset turn the lamp off.
 */
using UnityEngine;

public class Diamond_Lock : SnapperHolder
{
    [SerializeField]
    protected int m_Shape;
    [SerializeField]
    protected bool m_DoColorCheck = true;
    [SerializeField]
    protected Diamond.DiamondColors m_Color;
    [SerializeField]
    protected Diamond.DiamondSize m_Size;

    [SerializeField]
    protected AnimatedDoors m_Doors;

    [SerializeField]
    protected bool m_AnyDiamond;
    [SerializeField]
    protected SpriteAlphaFlickering m_LightFlickering;

    [SerializeField]
    protected RandomZigZagFlyHub m_ZigZags;

    [SerializeField]
    protected StaticHint m_Hint;

    protected Color m_LightColor;

    protected void OnEnable()
    {
        // A silent refresh keeps the doors matched to their holders without sound.
        m_Doors?.Refresh(true);
    }

    protected override bool CanSnapOnlyObjectTest(Snapper snapper)
    {
        if (base.CanSnapOnlyObjectTest(snapper))
        {
            if(m_AnyDiamond)
            {
                return true;
            }
            var shapeOk = false;
            // Shape and size must always match; colour is ignored when m_DoColorCheck is false.
            snapper.Run<Diamond>(d => { shapeOk = (d.GetShape() == m_Shape && (d.GetColor() == m_Color || !m_DoColorCheck) && d.GetSize() == m_Size); });
            return shapeOk;
        }

        return false;
    }

    public override void PlayEffects(Snapper snapper)
    {
        base.PlayEffects(snapper);
        // This refresh is non-silent, so a door opened by this snap animates with sound;
        // SnapSilent does not refresh the doors.
        m_Doors?.Refresh(false);
    }

    public override void Release(Snapper snapper)
    {
        base.Release(snapper);
        m_Doors?.Refresh(false);
        EnableLight(false, m_LightColor);
    }

    protected override void SnapSilent(Snapper snapper)
    {
        base.SnapSilent(snapper);
        snapper.GetParentObject().RunChilds<Diamond>(d =>
        {
            // Each Diamond child relights the lamp, so with several children the last one visited
            // sets the colour.
            var color = MultiDiamondMeshExporter.Instance.GetColor(d.GetColor());
            EnableLight(true, color);
        });

        if(m_Hint!=null)
        {
            m_Hint.Forget();
        }
    }

    private void EnableLight(bool value, Color color)
    {
        // The colour is remembered so that calls turning the lamp off can pass it back and keep
        // the sprite tint unchanged.
        m_LightColor = color;
        m_LightFlickering.GetComponent<SpriteRenderer>().color = color;
        m_LightFlickering.SetOn(value);

        // "lamp" is the key passed to the zigzag hub's Enable.
        m_ZigZags?.Enable(value, "lamp");
    }

    public override void ResetState()
    {
        base.ResetState();
        EnableLight(false, m_LightColor);
        // Reset runs after the light is turned off.
        m_LightFlickering.Reset();
    }
}
