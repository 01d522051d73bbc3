using UnityEngine;

/// <summary>
/// Ship behaviour model: keeps the shore position captured at Init, the facing side and the
/// sail-out distance. It maps input and sail events to the drag, sail-out and sail-in placement
/// models. The inertion field passes velocity between whichever model is active.
/// </summary>
public class ShipDynamicBehaviourModel : StandardStaticBehaviourModel
{
	[SerializeField] protected bool m_RightDirection;
	/// <summary>
	/// How far from the initial X the ship sails out, and where a fast sail-in puts it before
	/// returning.
	/// </summary>
	[SerializeField] protected float m_OutDistance;

	protected float m_Inertion;
    protected Vector3 m_InitialPosition;

	public ShipDynamicBehaviourModel()
	{
		// Pressing the ship starts the drag model.
		Add("InputDown", typeof(ShipDragPlacementModel), null);
		Add("SailOut", typeof(ShipSailOutPlacementModel));
		Add("SailIn", typeof(ShipSailInPlacementModel));
	}

	protected override void Init()
	{
		base.Init();
		// Every model measures distances from this point, so it must be the docked position.
		m_InitialPosition = transform.position;
	}

    public Vector3 GetInitialPosition() 
    {
		return m_InitialPosition;
    }

	public void SetInertion(float i)
	{
		m_Inertion = i;
	}

	public float GetInertion()
	{
		return m_Inertion;
	}

	public bool IsRightDirection()
	{
		return m_RightDirection;
	}

	public float GetOutDistance()
	{
		return m_OutDistance;
	}
}
