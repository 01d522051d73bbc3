/*
 * Shared setup for fishing line states: caches the logic, the verlet controller and its atom, and
 * the water height, and tracks the atom position in m_Position. The parent must be a
 * FishingLineDynamicBehaviour.
 */
using UnityEngine;

public class FishingLinePlacementModelBase : PlacementModelBase
{
    protected FishingLogic m_Logic;
    protected float m_WaterLevelY;
    protected VerletAtom m_Atom;
    protected VerletController m_Controller;
    protected Vector3 m_Position;

    public override void Construct()
    {
        FishingLineDynamicBehaviour fBeh = (FishingLineDynamicBehaviour)m_Parent;
        m_WaterLevelY = fBeh.GetWaterLevelTransform().position.y;
        m_Logic = m_Parent.GetComponent<FishingLogic>();
        m_Controller = m_Parent.GetComponent<VerletController>();
        m_Atom = m_Controller.GetAtom();
        m_Position = m_Atom.transform.position;
    }

    protected void WaterLevelUpdate()
    {
        m_Position = Vector3.MoveTowards(m_Position, new Vector3(m_Position.x, m_WaterLevelY, m_Position.z), Time.deltaTime);
        // The hook offset is added only to the atom, not to m_Position, so it does not build up
        // from frame to frame.
        m_Atom.transform.position = m_Position + m_Logic.GetAnimationDisplacement();
    }
}
