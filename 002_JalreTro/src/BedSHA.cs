/// <summary>
/// After any snap or release on this holder, asks the linked BedContainer, if one is set, to
/// redistribute its parts with animation.
/// </summary>
public class BedSHA : SnapperHolderAnimation
{
    [UnityEngine.SerializeField]
    protected BedContainer m_Container;

    protected override void SnapSilent(Snapper snapper)
    {
        base.SnapSilent(snapper);
        if (m_Container != null)
        {
            m_Container.Redistribute(false);
        }
    }

    public override void Release(Snapper snapper)
    {
        base.Release(snapper);
        if (m_Container != null)
        {
            m_Container.Redistribute(false);
        }
    }
}
