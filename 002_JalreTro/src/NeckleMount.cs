/*
 * Mount that hides m_NeckleBack while mounted and shows it again when unmounted or reset.
 */
using UnityEngine;

public class NeckleMount : Mount
{
    [SerializeField]
    protected GameObject m_NeckleBack;

    /// <summary>
    /// Placed on the silent path, so it applies even when mounting without effects.
    /// </summary>
    public override void OnMountedSilent(CharacterTrigger trigger)
    {
        base.OnMountedSilent(trigger);
        m_NeckleBack.SetActive(false);
    }

    public override void OnUnMounted(CharacterTrigger ct)
    {
        base.OnUnMounted(ct);
        m_NeckleBack.SetActive(true);
    }

    public override void ResetState()
    {
        base.ResetState();
        m_NeckleBack.SetActive(true);
    }
}
