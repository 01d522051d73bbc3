/*
 * Snap spot that hides its cover object while something is snapped, and shows it again on release,
 * or after load if the spot is empty.
 */
using UnityEngine;

public class SecretRecessSH : SnapperHolder
{
    [SerializeField]
    protected Transform m_HideTransform;

    public override void PlayEffects(Snapper snapper)
    {
        base.PlayEffects(snapper);
        SetOn(false);
    }

    public override void Release(Snapper snapper)
    {
        base.Release(snapper);
        this.SetOn(true);
    }

    public override void PostLoad()
    {
        base.PostLoad();
        this.SetOn(GetAnySnappedSnapper() == null);
    }

    public void SetOn(bool on)
    {
        // The object is activated before its bodies are toggled, then set to the final state.
        m_HideTransform.gameObject.SetActive(true);

        m_HideTransform.StaticRunChilds((PhysicsBody b) =>
        {
            b.EnableBy(on, this.GetHashCode().ToString());
        });

        m_HideTransform.gameObject.SetActive(on);
    }
}
