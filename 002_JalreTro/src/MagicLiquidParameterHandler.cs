/*
 * Shows a liquid particle effect that follows the sign of the liquid type. Non-negative types use
 * m_ParticleType and negative types use m_ParticleTypeBack. The effect is replaced only when the
 * sign changes. The starting value of -9 counts as negative, and any parameters other than
 * MagicLiquidParameters remove the effect.
 */
using UnityEngine;

public class MagicLiquidParameterHandler : LiquidContainerParameterHandler
{
	[SerializeField] protected ParticleType m_ParticleType = ParticleType.FRS_MagicLiquid;
	[SerializeField] protected ParticleType m_ParticleTypeBack = ParticleType.FRS_MagicLiquidRevert;
	
	GameObject m_Particle;
	int m_LastParticleIndex = -9;
	
	public override void ProcessLiquidParameters(LiquidParameters parameters){
		if(parameters is MagicLiquidParameters)	{	
			var index = parameters.GetLiquidType();
			if (m_Particle != null)	{
				// Recreates the effect only when the type crosses between negative and
				// non-negative; a change within the same sign keeps the current particle.
				if (index >= 0 && (m_LastParticleIndex < 0) || (index < 0 && m_LastParticleIndex >= 0)) {
					DestroyParticle();
					CreateParticle(index);
				}
			} else {
				CreateParticle(index);
			}
			m_LastParticleIndex = index;
		} else {
			if (m_Particle != null)	{
				DestroyParticle();
			}
		}
	}

	void DestroyParticle(){
		// Stops emission first and destroys the object one second later, so particles already
		// emitted can fade out.
		m_Particle.GetComponent<ParticleSystem>().EnableEmission(false);
		Destroy(m_Particle, 1f);
	}
	
	void CreateParticle(int typeNr){
		// No effect is created if no descendant named ParticlePosition exists.
		var t = transform.FindDeepChild("ParticlePosition");
		if(t != null){
			m_Particle = ParticleManager.CreateEffect(typeNr >= 0 ? m_ParticleType : m_ParticleTypeBack, Vector3.zero, Vector3.one, t);
		}
	}
}
