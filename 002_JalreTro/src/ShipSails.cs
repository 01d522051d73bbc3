/// <summary>
/// Tapping the sails toggles them on the linked ship, with sound.
/// </summary>
public class ShipSails : InteractableObject
{
	[UnityEngine.SerializeField] protected ShipMoving m_Ship;
	
	public override void ActionDown(UnityEngine.Vector3 mousePosition, int index)
	{
		m_Ship.OnSails();
	}
}
