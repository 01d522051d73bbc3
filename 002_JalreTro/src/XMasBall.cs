/*
 * A snow globe ornament. While a touch is held, each frame's drag distance raises a 0 to 1 shake
 * amount by a tenth of that distance. Every frame the amount sets glow and snow emission, then
 * decays by 0.1 per second.
 */
using UnityEngine;

public class XMasBall : InteractableObject
{
    [SerializeField]
    protected ParticleSystem m_Glow;
    [SerializeField]
    protected float m_GlowEmition;
    [SerializeField]
    protected ParticleSystem m_Snow;
    [SerializeField]
    protected float m_SnowEmition;

    protected float m_AmountTarget;

    protected Vector3 m_Position;

    public override void ActionDown(Vector3 mousePosition, int index)
	{
		base.ActionDown(mousePosition, index);
        m_Position = mousePosition;
	}

	public override void ActionStay(Vector3 mousePosition)
	{
        base.ActionStay(mousePosition);
        float deltaPos = Vector2.Distance(mousePosition, m_Position);
        m_Position = mousePosition;
        // Example: a 3-unit drag from 0.2 adds 0.3 and gives 0.5; clamping caps the amount at 1.
        m_AmountTarget = Mathf.Clamp(m_AmountTarget + 0.1f * deltaPos, 0.0f, 1.0f);
    }

    protected void SetAmount(float a)
    {
        // Below 0.001 emission is switched off rather than left at a near-zero rate.
        m_Glow.EnableEmission(a > 0.001f);
        m_Glow.EmitionRateOverTime(m_GlowEmition * a);
        m_Snow.EnableEmission(a > 0.001f);
        m_Snow.EmitionRateOverTime(m_SnowEmition * a);
    }

    void Update()
    {
        SetAmount(m_AmountTarget);
        // From 1.0 the amount takes about ten seconds to fall back to 0.
        m_AmountTarget = Mathf.Clamp(m_AmountTarget -= 0.1f * Time.deltaTime, 0.0f, 1.0f);
    }

    public override void ResetState()
    {
        base.ResetState();
        SetAmount(0);
        m_AmountTarget = 0;
    }
}
