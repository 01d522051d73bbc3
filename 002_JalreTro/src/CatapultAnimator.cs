/*
 * Runs the catapult's firing cycle. Anim_Start triggers the animation and fire sound, adds a
 * flight sound only when something is loaded, and disables the holder's and snap collider's
 * physics bodies for the throw. Anim_End re-enables and refreshes them, and Anim_FlightEnd
 * destroys whatever was loaded.
 */
using UnityEngine;

public class CatapultAnimator : InteractableObject
{
    [SerializeField]
    protected Animator m_Animator;

    [SerializeField]
    protected SnapperHolder m_SnapperHolder;

    [SerializeField]
    protected PhysicsBody m_SnapperCollider;

    protected string[] m_FlySounds = new string[4]
    {
        CastleSounds.Floor3.RockFly1,
        CastleSounds.Floor3.RockFly2,
        CastleSounds.Floor3.RockFly3,
        CastleSounds.Floor3.RockFly4
    };

    protected bool m_Busy;

    public void Anim_Start()
    {
        m_Busy = true;
        m_Animator.SetTrigger("Fire");
        SoundManager.Instance.CreateAudio(CastleSounds.Floor3.CatapultFire, 0f, loop: false, base.transform, fade: true);
        if (m_SnapperHolder.GetAnySnappedSnapper() != null)
        {
            // A random one of the four flight sounds, played only when a snapper is loaded.
            SoundManager.Instance.CreateAudio(m_FlySounds[Random.Range(0, m_FlySounds.Length)], 0.3f, loop: false, base.transform, fade: true);
        }
        m_SnapperHolder.Run(delegate (PhysicsBody b)
        {
            b.EnableBy(enable: false, GetHashCode().ToString());
        });
        m_SnapperCollider.EnableBy(enable: false, GetHashCode().ToString());
    }

    protected void Anim_End()
    {
        m_Busy = false;
        m_SnapperHolder.Run(delegate (PhysicsBody b)
        {
            b.EnableBy(enable: true, GetHashCode().ToString());
            b.Refresh();
        });
        m_SnapperCollider.EnableBy(enable: true, GetHashCode().ToString());
        m_SnapperCollider.Refresh();
    }

    protected void Anim_FlightEnd()
    {
        // The list is copied first, so the loop does not walk the holder's own collection while it
        // destroys objects.
        Snapper[] array = m_SnapperHolder.GetSnappedSnappers().ToArray();
        foreach (Snapper snapper in array)
        {
            if (snapper != null)
            {
                GameObjectHelper.SafeDestroyObject(snapper.GetParentObject().gameObject, false);
            }
        }
    }

    protected void OnDisable()
    {
        ResetAnimation(m_Busy);
    }

    /// <summary>
    /// Advances the animator by 10 seconds only when active in the hierarchy, then clears busy and
    /// re-enables the colliders. With hard set it also destroys the ammo. OnDisable and PreSave pass
    /// m_Busy, so ammo is lost there only mid-throw; a reset always destroys it.
    /// </summary>
    protected void ResetAnimation(bool hard)
    {
        if (base.gameObject.activeInHierarchy)
        {
            m_Animator.Update(10f);
        }
        Anim_End();
        if (hard)
        {
            Anim_FlightEnd();
        }
    }

    public override void ResetState()
    {
        base.ResetState();
        ResetAnimation(hard: true);
    }

    public override void PreSave()
    {
        ResetAnimation(m_Busy);
    }

    public bool IsBusy()
    {
        return m_Busy;
    }
}
