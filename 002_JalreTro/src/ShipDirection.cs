/*
 * Mirrors a ship's dynamic children along local X when its direction is negative. PreSave and
 * PostSave each negate the positions, so the pair leaves live positions as they were while the
 * save captures the mirrored values. PostLoad mirrors idle placements once after loading. Each
 * pass also toggles every FlipObjectDragger's flip flag, so sprites stay in step with the mirrored
 * positions.
 */
using UnityEngine;

public class ShipDirection : InteractableObject
{
    /// <summary>
    /// Sign is what matters: any negative value turns the mirroring on. ShipMoving.InitialSaleIn
    /// also multiplies it by -10 to pick the side the ship starts from.
    /// </summary>
    [SerializeField] protected int m_Direction;

    public override void PreSave()
    {
        if (m_Direction < 0)
        {
            FlipDynamicObjectsTransforms();
        }
    }

    public override void PostSave()
    {
        if (m_Direction < 0)
        {
            FlipDynamicObjectsTransforms();
        }
    }

    /// <summary>
    /// Negates each hub-attached child's local X, then pushes the resulting world position into its
    /// DynamicPosition so stored game position matches the transform. For example, local x 2
    /// becomes -2. Running this twice restores the original values.
    /// </summary>
    protected void FlipDynamicObjectsTransforms()
    {
        RunChilds<DynamicObject>(delegate(DynamicObject d)
        {
            d.Run<DynamicPosition>(delegate(DynamicPosition dp)
            {
	            if(dp.GetHub() != null)
	            {
		            Vector3 p = d.transform.localPosition;
		            p.x = -p.x;
		            d.transform.localPosition = p; 
		            dp.SetGamePosition(d.transform.position);
	            }
	            // Nested inside the DynamicPosition callback, and toggled whether or not a hub is
	            // attached.
	            d.Run<FlipObjectDragger>(delegate(FlipObjectDragger dr)
	            {
		            dr.SetFlip(!dr.GetFlip());
	            });
            });
        });
    }

    public override void PostLoad()
    {
        if (m_Direction < 0)
        {
            FlipDynamicObjectsPlacements();
        }
    }

    /// <summary>
    /// For idle-placed children, the model first moves to its stored local position, then X is
    /// negated, then it re-registers for ordering with the mirrored position.
    /// </summary>
    protected void FlipDynamicObjectsPlacements()
    {
        RunChilds<BehaviourModelBase>(delegate(BehaviourModelBase d)
        {
            if (d.GetCurModel() is StandardIdlePlacementModel m)
	        {
		        m.MoveToLocalPosition();
		        Vector3 p = d.transform.localPosition;
		        p.x = -p.x;
		        d.transform.localPosition = p; 
		        m.RegisterToOrdering();
	        }
	        d.Run<FlipObjectDragger>(delegate(FlipObjectDragger dr)
	        {
		        dr.SetFlip(!dr.GetFlip());
	        });
        });
    }

    /// <summary>
    /// Returns the int as a float; 1 and -1 are used as multipliers.
    /// </summary>
    public float GetDirection() 
    {
		return m_Direction;
    }
}
