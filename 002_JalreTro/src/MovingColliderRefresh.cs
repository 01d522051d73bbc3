/*
 * Keeps the idle placement models, static positions and colliders under m_Transform in line with
 * their local positions. Refresh runs whenever this object is about to render, on every physics
 * step for one second after a load, and before a save.
 */
using UnityEngine;

public class MovingColliderRefresh : InteractableObject
{
    [SerializeField] protected Transform m_Transform;
    protected float m_Time;

    public void OnWillRenderObject()
    {
        Refresh();
    }

    protected void FixedUpdate()
    {
        if (m_Time > 0)
        {
            m_Time -= Time.fixedDeltaTime;
            Refresh();
        }
    }


    public void Refresh()
    {
        AdvancedMonoBehaviour.StaticRunChilds<BehaviourModelBase>(m_Transform, delegate (BehaviourModelBase b)
        {
            PlacementModelBase model = b.GetCurModel();
            if (model is StandardIdlePlacementModel)
            {
                ((StandardIdlePlacementModel)model).RefreshByLocalPosition();
            }
        });

        AdvancedMonoBehaviour.StaticRunChilds<StaticPosition>(m_Transform, delegate (StaticPosition sp)
        {
            sp.RefreshByLocalPosition();
        });

        AdvancedMonoBehaviour.StaticRunChilds<Collider2D>(m_Transform, delegate (Collider2D c)
        {
            // Switching each collider off and on again recreates it in the 2D physics world at its
            // current transform.
            c.enabled = false;
            c.enabled = true;
        });
    }

    public override void PostLoad()
    {
        base.PostLoad();

        m_Time = 1;
    }

    public override void PreSave()
    {
        base.PreSave();

        Refresh();
    }
}
