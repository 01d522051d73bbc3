using UnityEngine;

/// <summary>
/// Drops sweets from a volcano. A click starts the animation only when the animation and all
/// particles are idle. The animation's "Create" keyframe then plays the particles and spawns a
/// sweet. That sweet falls to a random point on m_FallPlace using the Drop model registered by
/// SweetsBehaviourModel.
/// </summary>
public class Vulcano : InteractableObject {
	[SerializeField] protected ObjectInstanceCreatorNoClick m_Creator;
	[SerializeField] protected PhysicsBody m_FallPlace;
	[SerializeField] protected ParticleSystem[] m_Particles;
	[SerializeField] protected Animation m_Animation;

	public override void ActionDown(Vector3 mousePosition, int index){
		base.ActionDown(mousePosition, index);
		if(CanCreate()){
			PlayAnimation();
			SoundManager.Instance.CreateAudio(ForestSounds.Floor2.Vulcano, 0.5f, false, transform);
		}
	}

	public override void AnimationKeyFrame(string key){
		base.AnimationKeyFrame(key);
		if(key == "Create"){
			PlayParticles();
			CreateSweet();
		}
	}

	protected void CreateSweet(){
		var go = m_Creator.CreateObject();
        var parameters = new ObjectDropPlacementModelParams();
        parameters.m_Position = m_FallPlace.GetRandomPoint();
		// Drop height lies between 1.5 and 2.5.
		parameters.m_Height = 1.5f + Random.Range(0f, 1f);
		go.GetComponent<StandardDynamicBehaviourModel>().CreatePlacementModel("Drop", string.Empty, parameters);
	}

	protected void PlayParticles(){
		for (int i = 0; i < m_Particles.Length; i++) {
			m_Particles[i].Play();
		}
	}
	
	protected void PlayAnimation(){
		m_Animation.Play();
	}

	/// <summary>
	/// Blocks a new eruption while the animation or any particle system is still playing.
	/// </summary>
	protected bool CanCreate(){
		if(m_Animation.isPlaying){
			return false;
		}
		for (int i = 0; i < m_Particles.Length; i++) {
			if(m_Particles[i].isPlaying){
				return false;
			}
		}
		return true;
	}
}
