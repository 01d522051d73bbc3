/*
 * A holder for characters that remembers the attached character. It runs its snap particles while
 * occupied and plays a configured expression when the snap effects play.
 */
using UnityEngine;

public class SnapperHolderCharacter : SnapperHolder
{
    [SerializeField]
    protected ExpressionType m_Emotion;

    [SerializeField]
    protected ParticleSystem[] m_SnapParticles;

    protected CharacterBase m_SnappedCharacter;

    public override bool CanSnap(Snapper snapper)
    {
        // Besides the base checks, the Snapper's own object must carry a CharacterBase.
        return (base.CanSnap(snapper))
            && (snapper.GetComponent<CharacterBase>() != null);
    }

    protected override void SnapSilent(Snapper snapper)
    {
        m_SnappedCharacter = snapper.GetParentObject().GetComponent<CharacterBase>();

        foreach (var e in m_SnapParticles)
        {
            e.EnableEmission(true);
        }

        base.SnapSilent(snapper);
    }

    public override void Release(Snapper snapper)
    {
        base.Release(snapper);
        foreach (var e in m_SnapParticles)
        {
            e.EnableEmission(false);
        }
        m_SnappedCharacter = null;
    }

    public override void PlayEffects(Snapper snapper)
    {
        base.PlayEffects(snapper);
        PlayEmotion();
    }

    /// <summary>
    /// Needs m_Emotion set and a character attached; the expression plays after a 0.3 second delay.
    /// </summary>
    public virtual void PlayEmotion()
    {
        if ((m_Emotion != ExpressionType.Neutral_NoSound) && (m_SnappedCharacter != null))
        {
            m_SnappedCharacter.Run((CharacterEmotions c) => c.PlayExpressionDelayed(m_Emotion, 0.3f, false, false));
        }
    }

    public override void ResetState()
    {
        base.ResetState();

        foreach (var e in m_SnapParticles)
        {
            e.EnableEmission(false);
        }
    }

    /// <summary>
    /// Particles are stopped before the base PostLoad, so only the silent re-snap of a real
    /// occupant turns them back on.
    /// </summary>
    public override void PostLoad()
    {
        foreach (var e in m_SnapParticles)
        {
            e.EnableEmission(false);
        }
        base.PostLoad();
    }
 }
