/*
 * Runs the gong. Pressing or releasing it replays its animation. Call first sends the ball back,
 * then passes every auto-flying, standing and snapped dragon to Call, and then fires each gate
 * stand call. The "AutoFly" placement name selects ColorDragonCenterAutoFlyPlacementModel, whose
 * Construct calls FlyerStart here to get a target in a random watch zone and the gong position as
 * the facing centre.
 */
using UnityEngine;
public class PandoraGongCall : DirectCall
{
    [SerializeField]
    protected ColorDragonStandCall[] m_StandCalls;
    [SerializeField]
    protected PhysicsBody[] m_WatchersZones;
    [SerializeField]
    protected PandoraBallNumberTable m_NumberTable;
    [SerializeField]
    protected Animation m_Animation;
    public override void ActionDown(Vector3 mousePosition, int index)
    {
        base.ActionDown(mousePosition, index);
        m_Animation.Stop();
        m_Animation.Play("GongRun");
    }
    public override void ActionUp(Vector3 mousePosition)
    {
        base.ActionUp(mousePosition);
        m_Animation.Stop();
        m_Animation.Play("GongRun");
    }
    public override void Call()
    {
        PandoraBallBehaviourModel model = FindObjectOfType<PandoraBallBehaviourModel>();
        if (model != null)
        {
            model.ReturnBall();
        }
        // ToArray loops over a copy, so dragons that register or unregister while being called do
        // not change this loop.
        var flyers = ColorDragonLogic.Instance.GetAutoFlyDragons().ToArray();
        foreach (var flyer in flyers)
        {
            Call(flyer);
        }
        var standings = ColorDragonLogic.Instance.GetStanding().ToArray();
        foreach (var behaviourModelBase in standings)
        {
            Call(behaviourModelBase);
        }
        var snapped = ColorDragonLogic.Instance.GetSnapped().ToArray();
        foreach (var behaviourModelBase in snapped)
        {
            Call(behaviourModelBase);
        }
        // Random.Range(0, 10000) yields 0 to 9999, so each order of the stand calls is chosen
        // exactly half the time.
        if (Random.Range(0, 10000) % 2 == 0)
        {
            for (int i = 0; i < m_StandCalls.Length; i++)
            {
                m_StandCalls[i].Call();
            }
        }
        else
        {
            for (int i = m_StandCalls.Length - 1; i >= 0; i--)
            {
                m_StandCalls[i].Call();
            }
        }
    }
    protected override string GetPlacementModelName()
    {
        return "AutoFly";
    }
    public override void FlyerStart(CallBaseParameters prm)
    {
        // m_WatchersZones must not be empty, because with zero zones the modulo throws. With three
        // zones, a roll of 7 picks index 1.
        prm.Position = (Vector3)m_WatchersZones[Random.Range(0, 10000) % m_WatchersZones.Length].GetRandomPoint();
        prm.Center = transform.position;
    }
}
