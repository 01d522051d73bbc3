/*
 * Drops an item out of its mount. Gravity setup runs as if the item were at a given position, and
 * then a tween carries it from where it really is to the gravity target.
 */
using UnityEngine;

/// <summary>
/// Parameters for standard forced unmount model.
/// </summary>
public class StandardForcedUnmountPlacementModelParams : PlacementModelBaseParams
{
    public Vector3 Position;

    public StandardForcedUnmountPlacementModelParams(Vector3 position)
    {
        Position = position;
    }
}

/// <summary>
/// Forces item to be unmount, and travels from position.
/// </summary>
public class StandardForcedUnmountPlacementModel : StandardGravityPlacementModel
{
    #region implemented abstract members of PlacementModelBase
    public override void Construct()
    {
        DynamicPosition dp = m_Parent.GetComponent<DynamicPosition>();
        Vector3 oldPosition = GetTransform().position;
        var p = (StandardForcedUnmountPlacementModelParams)m_Parameters;
        // The item is placed at p.Position for a moment so that base.Construct computes m_Position
        // from there.
        GetTransform().position = p.Position;
        Vector3 gPos = dp.GetGamePosition();
        dp.SetGamePosition(p.Position);

        base.Construct();

        GetTransform().position = oldPosition;
        // The visible x and y go back to the old place, while the game z comes from p.Position.
        dp.SetGamePosition(new Vector3(oldPosition.x, oldPosition.y, p.Position.z));

        // The duration is the distance over 10 plus 0.15; for example, a distance of 5 gives 0.65
        // s.
        float in3Time = Vector2.Distance(GetTransform().position, m_Position) / 10.0f + 0.15f;

        TweenAdaptive.Begin(GetTransform())
            .Position(m_Position, in3Time, dp)
            .Go();
    }
    #endregion
}
