/*
 * Carries the drag direction that JellyInertedGravityPlacementModel uses as horizontal inertia.
 */
using UnityEngine;

public class JellyInertionGravityPlacementModelParams : PlacementModelBaseParams
{
	public Vector2 m_Inertion;

	public JellyInertionGravityPlacementModelParams(Vector2 dir)
	{
		m_Inertion = dir;
	}
}
