/*
 * Shows one set of objects while something is snapped and the other set while the slot is empty.
 * It switches when effects play on snap, on release, and after load, based on whether anything is
 * snapped.
 */
using UnityEngine;

public class MicHandSnapperHolder : SnapperHolder
{
    [SerializeField]
    protected Transform[] m_TransformsEnableOnSnap;

    [SerializeField]
    protected Transform[] m_TransformsDisableOnRelease;


    public override void PlayEffects(Snapper snapper)
    {
        base.PlayEffects(snapper);

        SnapTransformsEnable(true);
    }

    public override void Release(Snapper snapper)
    {
        base.Release(snapper);

        SnapTransformsEnable(false);
    }

    public override void PostLoad()
    {
        base.PostLoad();

        SnapTransformsEnable(GetAnySnappedSnapper() != null);
    }

    protected void SnapTransformsEnable(bool e)
    {
        foreach (Transform t in m_TransformsEnableOnSnap)
        {
            t.gameObject.SetActive(e);
        }

        // These objects are active while the slot is empty and hidden while it holds something.
        foreach (Transform t in m_TransformsDisableOnRelease)
        {
            t.gameObject.SetActive(!e);
        }
    }
}
