/*
 * Separate fader whose static Instance hides GlobalFader's, so its Awake and OnDestroy use
 * Fader.Instance instead of the base field.
 */
using UnityEngine;

public class Fader : GlobalFader
{
    public static new Fader Instance = null;

    protected override void Awake()
    {
        InstanceStart(ref Instance);
        m_Alpha = m_InitialyVisible ? 1 : 0;
        SetAlpha(m_Alpha);
    }
    protected override void OnDestroy()
    {
        InstanceStop(ref Instance);
    }
}
