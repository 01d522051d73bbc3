/*
 * The central decision of a character: it picks the main animation for standing idle and for
 * being dragged. The idle placement model switches it on while the character stands; that model
 * refreshes the animation itself, so switching does not. Here both answers are empty, which the
 * animators ignore, so the current animation stays.
 */
using UnityEngine;

public class CentralBehaviourDecisionTypeBase : BoolDecisionType
{
    public override void SetOn(bool e)
    {
        m_On = e;
    }

    public virtual string GetAnimationForIdle()
    {
        return string.Empty;
    }

    public virtual string GetAnimationForDrag()
    {
        return string.Empty;
    }

    /// <summary>
    /// Whether MusicBandLogic has a music player close enough; false when the scene has no band
    /// logic or camera, as any exception is swallowed.
    /// </summary>
    protected bool IsDancing()
    {
        try
        {
            return RegisterManager.Instance.GetComponent<MusicBandLogic>().IsDancing(m_Parent.GetComponent<CharacterBase>());
        }
        catch (System.Exception)
        {
            return false;
        }
    }
}
