/*
 * Adds an on/off switch and a forced-play flag to character emotions around the jaw animations.
 * Open disables emotions, which stops all character sounds and resets the face to Default, before
 * it plays OpenA. Close re-enables them before playing CloseA. While emotions are disabled, IsBusy
 * reports true. SetForcedPlay makes CanPlay accept every expression without consulting the base
 * checks.
 */
using UnityEngine;
using UnityEngine.UI;

public class SnakeDragonEmotions : CharacterEmotions
{
    protected bool m_Enabled = true;
    protected bool m_ForcedPlay;

    //-----------------------------------
    public void EnableEmotions(bool e)
    {
        m_Enabled = e;

        if (!e)
        {
            this.Run<CharacterSound>(delegate (CharacterSound s)
            {
                s.StopAllSounds();
            });
            // The face is reset so that no expression stays frozen while the jaw is open.
            Play(ExpressionType.Default, false, false, 1f);
        }
    }

    //-----------------------------------
    public void Open()
    {
        EnableEmotions(false);
        m_Animation.Play("OpenA");
    }

    //-----------------------------------
    public void Close()
    {
        EnableEmotions(true);
        m_Animation.Play("CloseA");
    }

    //-----------------------------------
    protected override bool IsBusy()
    {
        return !m_Enabled;
    }

    //-----------------------------------
    public void SetForcedPlay(bool e)
    {
        m_ForcedPlay = e;
    }

    //-----------------------------------
    protected override bool CanPlay(ExpressionType type, bool silent)
    {
        if (m_ForcedPlay)
        {
            return true;
        }

        return base.CanPlay(type, silent);
    }
}
