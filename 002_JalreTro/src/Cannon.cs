/*
 * Opens the cannon while accepted projectiles are inside its trigger. A collider counts when the
 * TruncateId of its root name is in the projectile list; it is then tracked, and the animator's
 * ReadyToFire follows whether any are tracked. When the cannon is clickable, a press opens it and
 * CloseOpened closes it a second later, unless firing began or a projectile is still inside.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Cannon : InteractableObject
{
    [SerializeField]
    protected CannonAnimator m_Animator;

    [SerializeField]
    protected List<string> m_ProjectilesNames;

    [SerializeField]
    protected CannonSnapperHolder m_SnapperHolder;

    [SerializeField]
    protected bool m_Clickable;

    protected Coroutine m_ClickOpen;

    /// <summary>
    /// A set, so repeated enters of the same body count once.
    /// </summary>
    protected HashSet<PhysicsBody> m_Bodies = new HashSet<PhysicsBody>();

    public override void ColliderEnters(PhysicsBody p)
    {
        string item = RegistratorNamesAndIds.TruncateId(p.GetRoot().name);
        if (m_ProjectilesNames.Contains(item))
        {
            m_Bodies.Add(p);
            Refresh();
        }
    }

    public override void ColliderExits(PhysicsBody p)
    {
        string text = RegistratorNamesAndIds.TruncateId(p.GetRoot().name);
        if (m_ProjectilesNames.Contains(text))
        {
            m_Bodies.Remove(p);
            Refresh();
        }
    }

    public void Refresh()
    {
        m_Animator.EntersProjectile(m_Bodies.Count > 0);
    }

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        base.ActionDown(mousePosition, index);
        if (m_Clickable && !m_Animator.IsBusy())
        {
            // Non-null only while CloseOpened waits, which keeps a second press from starting
            // another timer.
            if (m_ClickOpen != null)
            {
                Debug.Log("Coroutine already running");
                return;
            }
            m_Animator.EntersProjectile(p: true);
            m_ClickOpen = StartCoroutine(CloseOpened());
        }
    }

    private IEnumerator CloseOpened()
    {
        yield return new WaitForSeconds(1f);
        if (!m_Animator.IsBusy() && m_Bodies.Count <= 0)
        {
            m_Animator.EntersProjectile(p: false);
        }

        m_ClickOpen = null;
    }

    public override void ResetState()
    {
        m_Bodies.Clear();
    }
}
