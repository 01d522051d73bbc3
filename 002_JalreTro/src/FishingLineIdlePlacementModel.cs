/*
 * Pulls the line's atom to the ground level point while the line lies idle, holding the atom
 * stable until the state ends.
 */
using UnityEngine;

public class FishingLineIdlePlacementModel : FishingLinePlacementModelBase
{
    protected Vector3 m_GroundPosition;
    protected bool m_Idle;

    public override void Construct()
    {
        base.Construct();

        FishingLineDynamicBehaviour beh = (FishingLineDynamicBehaviour)m_Parent;
        m_GroundPosition = beh.GetGroundLevelTransform().position;

        m_Atom.SetStable(true);
        m_Logic.PlayIdleAnimation();

        SetProcessing(true);
    }

    public override void Update()
    {
        GroundLevelUpdate();
    }

    protected void GroundLevelUpdate()
    {
        Vector3 pre = m_Position;

        Vector3 newPos = new Vector3(m_GroundPosition.x, m_GroundPosition.y, m_Position.z);

        // Speed grows with distance but never drops below 4 units a second; e.g. 2 units away
        // moves at 7.
        float speed = Mathf.Max(3.5f * Vector2.Distance(m_Position, newPos), 4.0f);

        m_Position = Vector3.MoveTowards(m_Position, newPos, speed * Time.deltaTime);
        m_Atom.transform.position = m_Position;

        // The first frame that moves less than 0.01 units counts as settled, and the bodies are
        // refreshed only that once.
        if (!m_Idle && Vector2.Distance(m_Position, pre) < 0.01f)
        {
            m_Idle = true;

            // Makes sure server is aware of bodies position on client
            m_Parent.GetParentObject().RunChilds<PhysicsBody>(b => b.Refresh());
        }
    }

    public override void Destruct()
    {
        base.Destruct();

        m_Atom.SetStable(false);

        SetProcessing(false);
    }
}
