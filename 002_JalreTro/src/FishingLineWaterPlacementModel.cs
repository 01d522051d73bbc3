/*
 * Floats the line at the water level with the wave animation and, after a random delay, asks for a
 * catch.
 */
using UnityEngine;

public class FishingLineWaterPlacementModel : FishingLinePlacementModelBase
{
    private float m_RandomDelay;

    public override void Construct()
    {
        base.Construct();

        m_Atom.SetStable(true);

        // Random wait time before snapping fish
        m_RandomDelay = UnityEngine.Random.Range(3, 7);

        // Start update func
        SetProcessing(true);

        m_Logic.PlayWaveAnimation();
    }

    public override void Update()
    {
        WaterLevelUpdate();

        m_RandomDelay -= Time.deltaTime;

        // With int bounds the delay is 3 to 6 whole seconds; once it runs out, CatchLoot is called
        // every frame and does nothing while the hook already holds something.
        if (m_RandomDelay < 0.0f)
        {
            m_Logic.CatchLoot();
        }
    }

    public override void Destruct()
    {
        base.Destruct();

        m_Atom.SetStable(false);

        SetProcessing(false);
    }
}
