/*
 * Snapping a glass in asks the linked samovar to begin filling if it needs to.
 */
using UnityEngine;

public class SamovarasGlassSnapper : SnapperHolder
{
    [SerializeField]
    protected Samovaras m_Samovaras;

    protected override void SnapSilent(Snapper snapper)
    {
        base.SnapSilent(snapper);

        m_Samovaras.StartFillIfNeeded();
    }
}
