/*
 * Overrides ActionStay, ActionUp and ResetState with empty bodies, so the base implementations of
 * those calls do not run.
 */
using UnityEngine;

public class Comb : LoopSoundWhileDragging
{
    [SerializeField]
    protected PhysicsSingleCircle m_Circle;
    
    public override void ActionStay(Vector3 mousePosition)
    {
    }
    public override void ActionUp(Vector3 mousePosition)
    {
    }
    public override void ResetState()
    {
    }
}
