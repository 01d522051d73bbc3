/*
 * Shortens a particle trail while the object is pressed and restores it 0.3 s after release, but
 * only if the object ends up mounted or snapped into a holder.
 */
using UnityEngine;

public class ModifyTrailOnDown : InteractableObject
{
    public ParticleSystem m_Particles;
    public float m_NormalValue = 0.5f;
    public float m_DownValue = 0.1f;
    private ParticleSystem.TrailModule m_Trail;

    protected override void Init()
    {
        base.Init();
        // Falls back to a ParticleSystem on this object; with none, every later trail change is
        // skipped.
        if (this.m_Particles == null)
            this.m_Particles = this.GetComponent<ParticleSystem>();
        if (this.m_Particles != null)
            this.m_Trail = this.m_Particles.trails;
    }

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        base.ActionDown(mousePosition, index);
        CancelInvoke("ResetTrailLife");

        if (this.m_Particles != null)
            this.m_Trail.lifetime = m_DownValue;
    }

    public override void ActionUp(Vector3 mousePosition)
    {
        base.ActionUp(mousePosition);

        // If neither check holds, the trail keeps the short value until the next press; if both
        // hold, two resets are queued with the same result.
        if (this.m_Particles != null)
        {
            if (GetComponent<Mount>() != null)
            {
                if (GetComponent<Mount>().IsMounted())
                {
                    Invoke("ResetTrailLife", 0.3f);
                }
            }
            if ((GetComponent<Snapper>() != null))
            {
                if (GetComponent<Snapper>().GetSnapperHolder() != null)
                {
                    Invoke("ResetTrailLife", 0.3f);
                }
            }
            
        }
    }

    private void ResetTrailLife()
    {
        this.m_Trail.lifetime = m_NormalValue;
    }
}
