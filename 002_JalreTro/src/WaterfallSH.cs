/*
 * Extends the bath slot for a waterfall: snapped characters are always set wet, side slots turn
 * them to face left or right, and splash particles run while something is snapped, placed at the
 * character's TopTransform. The particles come back on enable and after load if a character is
 * still snapped, and they turn off on release and reset.
 */
using System.Collections.Generic;
using UnityEngine;

public class WaterFallSH : BathtubSH
{
	[SerializeField]
	protected List<ParticleSystem> m_SplashParticles;

	[SerializeField]
	protected Transform m_SplashTransform;

	[SerializeField]
	protected HorseSnapDirection m_Direction;

    protected override void Init()
    {
        base.Init();
        
		// Set after base initialisation, so this slot always makes a snapped character wet.
		m_SetWet = true;
    }

	protected void OnEnable()
	{
        RefreshParticles();
    }

    public override void Snap(Snapper snapper)
    {
		// Side slots clear the flip before the base snap. SnapSilent then sets the facing, true
		// for Right and false for Left, while an Any slot leaves the flip as it was.
		if (m_Direction != HorseSnapDirection.Any)
        {
            snapper.GetParentObject().Run<FlipObjectDragger>(
                (FlipObjectDragger d) => { d.SetFlip(false); });
        }
        
		base.Snap(snapper);
    }

    protected override void SnapSilent(Snapper snapper)
    {
		base.SnapSilent(snapper);

		// Read again after both snap and release, so the stored snapped object matches the current
		// occupant.
		m_SnappedObject = GetAnySnappedSnapper();
    
		if (m_Direction == HorseSnapDirection.Right)
		{
            snapper.GetParentObject().Run<FlipObjectDragger>(
                (FlipObjectDragger d) => { d.SetFlip(true); });
		}
		else if (m_Direction == HorseSnapDirection.Left)
		{
            snapper.GetParentObject().Run<FlipObjectDragger>(
                (FlipObjectDragger d) => { d.SetFlip(false); });
        }
	}

	public override void PlayEffects(Snapper snapper)
	{
		base.PlayEffects(snapper);

		EnableParticles(true);
		UpdateParticlesPosition(snapper);
	}

	public override void Release(Snapper snapper)
	{
		base.Release(snapper);

		m_SnappedObject = GetAnySnappedSnapper();

		EnableParticles(false);
	}

    public override void ResetState()
    {
        base.ResetState();

        EnableParticles(false);
    }

    protected void EnableParticles(bool e)
	{
		foreach (ParticleSystem p in m_SplashParticles)
		{
			p.EnableEmission(e);
		}
	}

	protected void UpdateParticlesPosition(Snapper snapper)
	{
        Transform t = snapper.GetParentObject().FindInObjectScope("TopTransform");

		if (t != null)
		{
            // Only x and y follow the anchor; the splash keeps its own depth.
            m_SplashTransform.position =
			GameObjectHelper.SetZ(t.position, m_SplashTransform.position.z);
        }
    }

	protected void RefreshParticles()
    {
		Snapper snapper = GetAnySnappedSnapper();

        if (snapper != null)
        {
            EnableParticles(true);

            UpdateParticlesPosition(snapper);
        }
    }

    public override void PostLoad()
    {
        base.PostLoad();

        RefreshParticles();
    }
}
