/*
 * A static placement model whose only difference is that ByPassToCamera returns true.
 */
using UnityEngine;

public class StandardStaticByPassPlacementModel : StandardStaticPlacementModelBase
{
	public override bool ByPassToCamera()
	{
		return true;
	}
}
