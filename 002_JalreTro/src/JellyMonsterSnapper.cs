/*
 * Registers this snapper's particle request, at the default rate, only when snapped into a holder
 * whose truncated id is "HiddenBush3". Every release removes the request, which changes nothing if
 * none was registered.
 */
using UnityEngine;

/// <summary>
/// Снаппер джелли монстра - включает частицы при снэпе в HiddenBush3
/// </summary>
public class JellyMonsterSnapper : PrimitiveCharacterSnapper
{
	public override void OnSnappedSilent(SnapperHolder snapperHolder)
	{
		base.OnSnappedSilent(snapperHolder);
		
		if (RegistratorNamesAndIds.TruncateId(snapperHolder.GetParentObject().GetId()) == "HiddenBush3")
		{
			Run<JellyMonsterParticles>((JellyMonsterParticles e) => e.Active(GetHashCode(), true));
		}
	}

	public override void OnReleased(SnapperHolder sh)
	{
		base.OnReleased(sh);
		Run<JellyMonsterParticles>((JellyMonsterParticles e) =>  e.Active(GetHashCode(), false));
	}
}
