/*
 * Defines per-snap behaviours for a bath slot. The base does nothing; one kind clears wetness and
 * keeps adding bubbles of a set sprite type; the other makes the character continuously wet and
 * removes bubbles one at a time. A holder calls SnapSilent, then FixedUpdate with the snapped
 * object on each physics step, then Release.
 */
using UnityEngine;

public class BathFunction
{
	public virtual void SnapSilent(Snapper snapper)
	{
		
	}

	public virtual void Release(Snapper snapper)
	{
		
	}

	public virtual void FixedUpdate(Snapper snapper)
    {

    }
}

public class PutosFunction : BathFunction
{
	/// <summary>
	/// Counts FixedUpdate calls; each new instance starts again from zero.
	/// </summary>
	protected int m_Time;

	protected PutosSpriteType m_Type;

	public PutosFunction(PutosSpriteType t)
	{
		m_Type = t;
	}

    public override void SnapSilent(Snapper snapper)
    {
		snapper.GetParentObject().Run<WetEffect>(
			(WetEffect w) =>
			{
				w.SetOn(false);
			});
    }

    public override void Release(Snapper snapper)
    {
        
    }

    public override void FixedUpdate(Snapper snapper)
    {
		m_Time++;

		// Adds one random bubble of this instance's sprite type on every third physics step.
		if (m_Time % 3 == 0)
		{
            snapper.GetParentObject().Run<BubblesEffect>(
                (BubblesEffect e) =>
                {
                    e.AddRandomBubbleEntity(m_Type);
                });
		}
    }
}

public class WaterFunction : BathFunction
{
	protected int m_Time;

    public override void SnapSilent(Snapper snapper)
    {
        snapper.GetParentObject().Run<WetEffect>(
            (WetEffect w) =>
            {
                w.SetOn(true);
                w.SetContinuesOn(true);
            });
    }

    public override void Release(Snapper snapper)
    {
        snapper.GetParentObject().Run<WetEffect>(
            (WetEffect w) =>
            {
                // Only the continuous wetting stops here; the wet state set on snap stays on.
                w.SetContinuesOn(false);
            });
    }
    
    public override void FixedUpdate(Snapper snapper)
    {
		m_Time++;

        // Removes one bubble from the top on every second physics step.
        if (m_Time % 2 == 0)
        {
            snapper.GetParentObject().Run<BubblesEffect>(
                (BubblesEffect e) =>
                {
                    e.RemoveSingleBubbleEntityFromTop();
                });
        }
    }
}
