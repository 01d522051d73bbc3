/// <summary>
/// Plays extra impulses when a part snaps: each impulse gets the maximum time and is triggered.
/// Release resets their time to zero after the base release.
/// </summary>
public class ColorDragonPlayGroundSH : DragonCompositionSH
{
    [UnityEngine.SerializeField]
    protected VerletImpuls[] m_Impulses;

    public override void PlayEffects(Snapper snapper)
    {
        base.PlayEffects(snapper);
        VerletImpuls[] impulses = m_Impulses;
        foreach (VerletImpuls i in impulses)
        {
            i.SetTime(float.MaxValue);
            i.DoImpuls();
        }
    }

    public override void Release(Snapper snapper)
    {
        base.Release(snapper);
        VerletImpuls[] impulses = m_Impulses;
        foreach (VerletImpuls i in impulses)
        {
            i.SetTime(0f);
        }
    }
}
