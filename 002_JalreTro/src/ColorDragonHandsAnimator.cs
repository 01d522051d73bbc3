/// <summary>
/// Plays hand clips like the base animator, but while locked only "Hold" gets through. The last
/// clip other than "Hold" is remembered, so unlocking restores it.
/// </summary>
public class ColorDragonHandsAnimator : ColorDragonSmallAnimator
{
    protected bool      m_Locked;
    protected string    m_LastNotHoldAnimation = string.Empty;


    public override void Play(string animation)
    {
        if (animation == "Sit")
            animation = "Idle";

        if (animation!="Hold")
            m_LastNotHoldAnimation = animation;

        if (!m_Locked || animation == "Hold")
            base.Play( animation );
    }

    protected override void OnEnable()
    {
        if (m_Locked)
        {
            Play("Hold");
        }
        else
        {
            // The remembered clip is restored so that the base OnEnable replays it.
            m_Animation = m_LastNotHoldAnimation;
            base.OnEnable();
        }
    }

    public void LockOnHold( bool a )
    {
        if (a)
        {
            // Clearing the stored clip makes Play run even when Hold is already current.
            m_Animation = string.Empty;
            Play("Hold");
        }
        m_Locked = a;
        if (!a)
        {
            m_Animation = string.Empty;
            Play(m_LastNotHoldAnimation);
        }
    }
}
