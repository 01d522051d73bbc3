/*
 * Placement model that reparents an object and, over 0.3 s, tweens it to a local position and
 * rotation while shrinking it to 5%. It then runs the end callback and destroys the object.
 */
using UnityEngine;

public class StandardMoveShrinkDestroyPlacementModelParams : PlacementModelBaseParams
{
    public Transform Parent;
    public ActionDelegate ActionEndDelegate;

    public Vector3 m_Position;
    public Vector3 m_Rotation;

    public StandardMoveShrinkDestroyPlacementModelParams(Transform parent, Vector3 position = default(Vector3), Vector3 rotation = default(Vector3),
        ActionDelegate actionEndDelegate = null)
    {
        Parent = parent;
        ActionEndDelegate = actionEndDelegate;

        m_Position = position;
        m_Rotation = rotation;
    }
}

public class StandardMoveShrinkDestroyPlacementModel : StandardDynamicPlacementModel
{
    public override void Construct()
	{
        // The lock key is unique to this model instance through its hash code.
        m_Parent.LockBySession("Destroy_" + GetHashCode());
        StandardMoveShrinkDestroyPlacementModelParams p = (StandardMoveShrinkDestroyPlacementModelParams) m_Parameters;
        // Reparenting comes first, so the target position and rotation are in the new parent's
        // local space.
        GetTransform().parent = p.Parent;

        // The current local z is kept, so only x and y move.
        p.m_Position.z = GetTransform().localPosition.z;
        TweenAdaptive.Begin(GetTransform()).Stop()
            .LocalPosition(p.m_Position, 0.3f)
            .LocalRotation(p.m_Rotation, 0.3f)
            .LocalScale(0.05f * Vector3.one, 0.3f, true)
            .FinishMethod(() =>
            {
                AllTweensFinished();
            })
            .Go();
    }

    protected override void AllTweensFinished()
	{
		Finalization();
        StandardMoveShrinkDestroyPlacementModelParams p = (StandardMoveShrinkDestroyPlacementModelParams)m_Parameters;
        GetTransform().localPosition = p.m_Position;
    }

    protected void Finalization()
    {
        StandardMoveShrinkDestroyPlacementModelParams p = (StandardMoveShrinkDestroyPlacementModelParams)m_Parameters;

        // The end callback is optional; the object is destroyed either way.
        if(p != null)
        {
            if (p.ActionEndDelegate != null)
            {
                p.ActionEndDelegate();
            }
        }

        GameObjectHelper.SafeDestroyObject(GetTransform().gameObject);
    }

    /// <summary>
    /// Skips the tween: the callback and destruction happen at once, without setting the final
    /// position.
    /// </summary>
    public override void InstantFinalization()
	{
		Finalization();
	}
}
