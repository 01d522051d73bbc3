/*
 * Drives the cannon's Animator and plays its sounds. CannonSnapperHolder calls Anim_Start on a
 * snap, which sets m_Busy and the Fire flag. While busy, EntersProjectile cannot change
 * ReadyToFire. Anim_End clears busy, releases and destroys the loaded ammo, then calls
 * Cannon.Refresh so the barrel matches the projectiles still nearby.
 */
using System.Collections.Generic;
using UnityEngine;

public class CannonAnimator : InteractableObject
{
    [SerializeField]
    protected Animator m_Animator;

    [SerializeField]
    protected SnapperHolder m_SnapperHolder;

    [SerializeField]
    protected List<Transform> m_Particles;

    [SerializeField]
    protected Cannon m_Cannon;

    [SerializeField]
    protected SoundType m_EnterSound;

    [SerializeField]
    protected SoundType m_CancelSound;

    [SerializeField]
    protected SoundType m_ShootSound;

    [SerializeField]
    protected SoundType m_SnapSound;

    /// <summary>
    /// One of these is picked at random for each shot.
    /// </summary>
    protected string[] m_FlySounds = new string[4]
    {
        CastleSounds.Floor3.RockFly1,
        CastleSounds.Floor3.RockFly2,
        CastleSounds.Floor3.RockFly3,
        CastleSounds.Floor3.RockFly4
    };

    /// <summary>
    /// True from Anim_Start until Anim_End. While it is set, EntersProjectile is ignored,
    /// CannonSnapperHolder refuses snaps, and the wick, roll and shot sounds are allowed.
    /// </summary>
    protected bool m_Busy;

    public bool IsBusy()
    {
        return m_Busy;
    }

    public void EntersProjectile(bool p)
    {
        if (!m_Busy)
        {
            m_Animator.SetBool("ReadyToFire", p);
            m_Animator.speed = 1f;
        }
    }

    public void Anim_Start()
    {
        m_Busy = true;
        m_Animator.SetBool("Fire", value: true);
        m_Animator.speed = 1f;
    }

    protected void AmmoSnapSound()
    {
        SoundManager.Instance.CreateAudio(m_SnapSound, 0f, loop: false, base.transform, fade: true);
    }

    protected void AmmoEnterSound()
    {
        SoundManager.Instance.CreateAudio(m_EnterSound, 0f, loop: false, base.transform, fade: true);
    }

    protected void AmmoLeaveSound()
    {
        SoundManager.Instance.CreateAudio(m_CancelSound, 0f, loop: false, base.transform, fade: true);
    }

    protected void ShootSound()
    {
        SoundManager.Instance.CreateAudio(m_ShootSound, 0f, loop: false, base.transform, fade: true);
    }

    protected void Anim_Down()
    {
        SoundManager.Instance.CreateAudio(CastleSounds.Floor3.CannonBarrelDown, 0f, loop: false, base.transform, fade: true);
    }

    protected void Anim_Up()
    {
        SoundManager.Instance.CreateAudio(CastleSounds.Floor3.CannonBarrelUp, 0f, loop: false, base.transform, fade: true);
    }

    protected void Anim_Wick()
    {
        if (m_Busy)
        {
            SoundManager.Instance.CreateAudio(CastleSounds.Floor3.CannonWickBurn, 0f, loop: false, base.transform, fade: true);
        }
    }

    protected void Anim_Roll_Back()
    {
        if (m_Busy)
        {
            SoundManager.Instance.CreateAudio(CastleSounds.Floor3.CannonRoll, 0f, loop: false, base.transform, fade: true);
        }
    }

    protected void Anim_End()
    {
        m_Busy = false;
        Snapper anySnappedSnapper = m_SnapperHolder.GetAnySnappedSnapper();
        if (anySnappedSnapper != null)
        {
            m_SnapperHolder.Release(anySnappedSnapper);
            GameObjectHelper.SafeDestroyObject(anySnappedSnapper.GetParentObject().gameObject, false);
        }

        m_Animator.SetBool("Fire", value: false);
        m_Animator.speed = 1f;
        // Busy is now cleared, so Refresh can open or close the barrel from the bodies Cannon
        // still tracks.
        m_Cannon.Refresh();
    }

    public bool IsReadyToFire()
    {
        return m_Animator.GetBool("ReadyToFire");
    }

    protected void Anim_Shoot()
    {
        if (m_Busy)
        {
            SoundManager.Instance.CreateAudio(CastleSounds.Floor3.CannonFire, 0f, loop: false, base.transform, fade: true);
            // Random.Range with int bounds excludes the maximum, so the index runs from 0 to 3.
            int num = Random.Range(0, m_FlySounds.Length);
            SoundManager.Instance.CreateAudio(m_FlySounds[num], 0f, loop: false, base.transform, fade: true);
        }
    }

    /// <summary>
    /// Cuts any shot short. Anim_End clears state and ammo, a very high animator speed plays out
    /// the rest almost at once, and the particle objects are hidden. Runs on disable, reset, save
    /// and load.
    /// </summary>
    protected void DestroyActionInProgress()
    {
        Anim_End();
        // Set after Anim_End, which had reset the speed to 1. Speed returns to 1 on the next
        // EntersProjectile or Anim_Start.
        m_Animator.speed = 1000f;
        foreach (Transform particle in m_Particles)
        {
            particle.gameObject.SetActive(value: false);
        }
    }

    protected void OnDisable()
    {
        DestroyActionInProgress();
    }

    public override void ResetState()
    {
        base.ResetState();
        DestroyActionInProgress();
    }

    public override void PreSave()
    {
        DestroyActionInProgress();
    }

    public override void PostLoad()
    {
        DestroyActionInProgress();
    }
}
