/*
 * A two-state clock whose SetOn opens or closes its doors. Each press also chimes and spins the
 * hands through ClockTime. A looping tick sound is created in Init and lowered to volume 0.1 for
 * the length of each chime. Opening with a fairy snapped in m_FairySH plays its animation, and
 * both the animation's end callback and a press while open force-release the fairy. FejaSH calls
 * BeforeSnap, PostRelease and AfterSnap around snapping, and AfterSnap also closes the doors.
 */
using UnityEngine;

public class ClockClick : Simple2StateObjectWithActionDown
{
    [SerializeField]
    protected TweenLocalRotation m_LeftDoorTween;

    [SerializeField]
    protected TweenLocalRotation m_RightDoorTween;

    [SerializeField]
    protected ClockTime m_ClockTime;

    [SerializeField]
    protected SnapperHolder m_FairySH;

    [SerializeField]
    protected Animation m_FaceAnimator;

    [SerializeField]
    protected OptiTwoStateAnimationController m_Animation;

    private AudioElement m_TickSound;

    protected float m_TimeToReturnTick;

    protected AudioElement m_DingDongAudio;

    protected override void Init()
    {
        base.Init();
        m_TickSound = SoundManager.Instance.CreateAudioLoop(CastleSounds.Floor3.ClockTick, base.transform, true, new Volume(0.2f));
        m_Animation.SetAnimationEndMethod(End);
    }

    public override void PostLoad()
    {
        m_TickSound.Pause(pause: false);
    }

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        // A press while open with a fairy snapped first releases it through End, the same path the
        // animation end uses, before the base handles the press.
        if (m_On && m_FairySH.GetAnySnappedSnapper() != null)
        {
            End(on: true);
        }
        base.ActionDown(mousePosition, index);
        PlayDingDongEffect();
    }

    protected void PlayDingDongEffect()
    {
        m_TickSound.SetParameter(new Volume(0.1f));
        // A chime still playing is stopped, so two chimes never overlap.
        if (m_DingDongAudio != null)
        {
            m_DingDongAudio.Stop();
        }
        m_DingDongAudio = SoundManager.Instance.CreateAudio(CastleSounds.Floor3.ClockDingDong, 0f, loop: false, base.transform, fade: true);
        AudioClip chime = SoundManager.Instance.GetClip(CastleSounds.Floor3.ClockDingDong);
        m_TimeToReturnTick = chime != null ? chime.length : 1f;
        m_ClockTime.RotateArrows();
    }

    protected void FixedUpdate()
    {
        if (m_TimeToReturnTick > 0f)
        {
            m_TimeToReturnTick -= Time.fixedDeltaTime;
            if (m_TimeToReturnTick <= 0f)
            {
                m_TickSound.SetParameter(new Volume(0.2f));
            }
        }
    }

    public void HourDong()
    {
        PlayDingDongEffect();
        m_FaceAnimator.Play();
    }

    protected void End(bool on)
    {
        // Acts only when called with true and a fairy is snapped. The fairy is force-released, and
        // the animation is set silently to its off state.
        if (on && m_FairySH.GetAnySnappedSnapper() != null)
        {
            m_FairySH.ReleaseForced();
            m_Animation.Play(p: false, silent: true);
        }
    }

    protected override void SetOn(bool on, bool silent)
    {
        base.SetOn(on, silent);
        // The fairy animation follows the doors only when they open with a fairy present. In every
        // other case it is forced off silently.
        if (on && m_FairySH.GetAnySnappedSnapper() != null)
        {
            m_Animation.Play(on, silent);
        }
        else
        {
            m_Animation.Play(p: false, silent: true);
        }
        m_RightDoorTween.Play(on);
        m_LeftDoorTween.Play(on);
        if (!silent)
        {
            SoundManager.Instance.CreateAudio(on ? CastleSounds.DoorsOpen : CastleSounds.DoorsClose, 0f, loop: false, base.transform, fade: true);
        }
        // The fairy holder's bodies are enabled only while the doors are open, keyed by this
        // object's hash code.
        m_FairySH.RunChilds(delegate (PhysicsBody b)
        {
            b.EnableBy(on, GetHashCode().ToString());
        });
    }

    public void PostRelease()
    {
        m_Animation.Play(p: false, silent: true);
    }

    public void BeforeSnap()
    {
        m_Animation.Play(p: false, silent: true);
    }

    public void AfterSnap()
    {
        m_Animation.Play(p: false, silent: true);
        SetOn(on: false, silent: false);
    }

    public override void PreSave()
    {
        base.PreSave();
        // Before saving, an open clock with a fairy has its animation set silently to the on
        // state.
        if (m_On && m_FairySH.GetAnySnappedSnapper() != null)
        {
            m_Animation.Play(p: true, silent: true);
        }
    }

    public override void ResetState()
    {
        base.ResetState();
        if (m_DingDongAudio != null)
        {
            m_DingDongAudio.Stop();
            m_DingDongAudio = null;
        }
    }
}
