/*
 * Flies a thrown spear along its facing for five seconds, curving as it goes, then destroys it.
 */
using UnityEngine;

public class SpearFlyPlacementModel : StandardDynamicPlacementModel
{
    protected Vector3 m_Position;
    protected Vector3 m_Direction;
    protected float m_Time;

    public override void Construct()
    {
        m_Time = 5.0f;

        // Physics stays off and the parent stays locked for the whole flight; the spear is
        // unparented so it moves in world space.
        RunChilds<PhysicsBody>(b => b.EnableBy(false, GetHashCode().ToString()));

        m_Parent.LockBySession("SpearFly_"+GetHashCode().ToString());

        GetTransform().parent = null;
        m_Position = GetTransform().position;
        m_Direction = GetTransform().eulerAngles;

        TweenAdaptive.Begin(GetTransform())
            .Stop()
            .LocalScale(Vector3.one, 0.3f, true)
            .Go();

        SetProcessing(true);
    }

    public override void Update()
    {
        Vector3 direction = new Vector3(0.0f, 1.0f, 0.0f);
        // Local up turned by the stored angles; the spear moves 10 units a second along it.
        Vector3 resultDirection = new Quaternion() { eulerAngles = m_Direction} * direction;

        m_Position += 10.0f * resultDirection * Time.deltaTime;
        GetTransform().position= m_Position;
        GetTransform().eulerAngles = m_Direction;

        // Keeps z in (-180, 180] so the turn grows away from zero: e.g. 350 becomes -10 and then
        // drifts lower by 20 degrees a second; Mathf.Sign(0) is 1, so 0 turns upward.
        if(m_Direction.z > 180)
        {
            m_Direction.z -= 360.0f;
        }

        m_Direction.z += Mathf.Sign(m_Direction.z) * Time.deltaTime * 20.0f;

        m_Time -= Time.deltaTime;

        if(m_Time < 0.0f)
        {
            Finalization();
        }
    }

    protected void Finalization()
    {
        Destruct();

        GameObjectHelper.SafeDestroyObject(GetTransform().gameObject);
    }

    public override void InstantFinalization()
    {
        Finalization();
    }

    public override void Destruct()
    {
        base.Destruct();

        SetProcessing(false);
    }
}
