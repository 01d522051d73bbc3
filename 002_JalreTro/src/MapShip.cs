/*
 * Moves the ship marker to a point and shows either the water top or the air top based on height,
 * where 0.01 or more counts as airborne. On water the ship flips horizontally to face its
 * direction of travel, found by comparing the new x with the old x.
 */
using UnityEngine;

public class MapShip : AdvancedMonoBehaviour
{
	[SerializeField]
	protected Transform m_ShipTopWater;

	[SerializeField]
	protected Transform m_ShipTopAir;

	public void SetPosition(Vector3 position, float height)
	{
		bool flag = height >= 0.01f;
		Vector3 position2 = base.transform.position;
		Vector3 localScale = base.transform.localScale;
		// If x is unchanged, the facing is right (+1).
		float num = ((position2.x <= position.x) ? 1 : (-1));
		if (!flag)
		{
			base.transform.localScale = new Vector3(Mathf.Abs(localScale.x) * num, localScale.y, localScale.z);
		}
		base.transform.position = position;
		m_ShipTopWater.gameObject.SetActive(!flag);
		m_ShipTopAir.gameObject.SetActive(flag);
	}

	public Vector3 GetPosition()
	{
		return base.transform.position;
	}
}
