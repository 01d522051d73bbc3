/*
 * Before the base compose action, detaches any dragon snapped in the holder and forcibly releases
 * its held snappers and mounted triggers. It then snaps the dragon back instantly and disables its
 * physics bodies under this button's key. Finally it turns off the inside particles. Nothing
 * happens while FloorLockType.alvitroLockFlag is set.
 */
using UnityEngine;

public class DragonComposeButton : DragonHouseComposeButton 
{
	[SerializeField]protected SnapperHolder m_DragonHolder;
	[SerializeField]protected ParticleSystem[]m_InsideParticles;

	public override void Do()
	{
		if(FloorLockType.alvitroLockFlag)
			return;
		
		var dragon = m_DragonHolder.GetAnySnappedSnapper();
		if(dragon != null)
		{
			m_DragonHolder.ForcedRelease(dragon);
			dragon.transform.parent = null;
			dragon.RunChildsObjectScope<SnapperHolder>(s=>
			{
				s.ReleaseForced();
			});
			dragon.RunChildsObjectScope<CharacterTrigger>(e=>
			{
				e.UnMountForcedAll();
			});
			m_DragonHolder.FastSnap(dragon);
			dragon.RunChildsObjectScope<PhysicsBody>(b => b.EnableBy(false, this.GetHashCode().ToString()));
		}

		for(var i = 0; i < m_InsideParticles.Length; i++)
		m_InsideParticles[i].EnableEmission(false);
		base.Do();
	}
}
