/*
 * On while the character plays an instrument of a music type; it plays "Instrument" followed by
 * the type name (for example "InstrumentVikingDrums") and cannot be snapped.
 */
using UnityEngine;

public class InstrumentDecisionType : BoolDecisionType
{
    protected InstrumentMusicType m_MusicType;

    public void SetOn(bool e, InstrumentMusicType musicType)
    {
        // Another instrument while already playing still needs a refresh.
        bool other = m_On && e && m_MusicType != musicType;
        m_MusicType = musicType;
        if (other)
            m_Parent.RefreshAnimation();
        else
            SetOn(e);
    }

    /// <summary>
    /// After the player was moved (an elevator), MusicBandLogic rebuilds its positions and the
    /// dancers are picked again; nothing happens while not playing.
    /// </summary>
    public void RefreshIfItsOn()
    {
        if (m_On && RegisterManager.Instance != null)
        {
            MusicBandLogic logic = RegisterManager.Instance.GetComponent<MusicBandLogic>();
            if (logic != null)
                logic.RefreshDancingOutside();
        }
    }

    public override string GetAnimation()
    {
        return m_On ? "Instrument" + m_MusicType : null;
    }
}
