/*
 * A trash can that animates and chews. It opens when a recyclable object is held over it and
 * closes when that object leaves. On a snap it plays a chew animation and sound. Loading creates a
 * dynamic simulation entity at its position, which is refreshed every tenth physics step and
 * stopped when the bin is destroyed.
 */
using UnityEngine;

public class RubishBin : TrashCan {
	[SerializeField] protected new Animation m_Animation;
	[SerializeField] protected SoundType m_OpenSound;
	[SerializeField] protected SoundType m_CloseSound;
	[SerializeField] protected SoundType m_ChewSound;
	const string m_IdleAnimation = "Idle";
	const string m_OpenAnimation = "Open";
	const string m_CloseAnimation = "Close";
	const string m_SnapAnimation = "Snapped";
	const string m_PressedAnimation = "Pressed";

	protected DynamicSimulationEntity m_DynamicSimulations;
	protected int m_FrameCounter;

	protected override void Init () {
		base.Init();
		m_DynamicSimulations = new DynamicSimulationEntity(PhysicsBodyType.Click, PhysicsBodyType.Click, 3f);	
	}

	public override void Snap(Snapper snapper){
		// The chew animation and sounds start before base.Snap runs.
		m_Animation.CrossFade(m_SnapAnimation);
		SoundManager.Instance.CreateAudio(m_ChewSound, 0.20f, false, transform);
		SoundManager.Instance.CreateAudio(m_ChewSound, 0.60f, false, transform);
		base.Snap(snapper);
	}
	
	public override void ActionDown(Vector3 mousePosition, int index){
		base.ActionDown(mousePosition, index);
		// The press reaction plays only while no other bin animation is running.
		if(!m_Animation.isPlaying){
			m_Animation.Play(m_PressedAnimation);
			SoundManager.Instance.CreateAudio(m_OpenSound, 0.10f, false, transform);
			SoundManager.Instance.CreateAudio(m_CloseSound, 0.90f, false, transform);
		}
	}

	protected override AudioElement PlayDefaultSound(Transform snapper){
		// Nothing plays and null is returned when the snap sound is Null. Otherwise the sound is
		// created twice with arguments 0.3 and 0, and the second element is returned.
		if (!Parameters().m_SnapSound.IsNull()) {
			SoundManager.Instance.CreateAudio(Parameters().m_SnapSound.m_SoundEnum, 0.3f, false, transform);
			return SoundManager.Instance.CreateAudio(Parameters().m_SnapSound.m_SoundEnum, 0f, false, transform);
		}
		return null;
	}

	public override void ColliderEnters(PhysicsBody p){
		base.ColliderEnters(p);
		var obj = p.GetRoot().GetComponent<DynamicObject>();
		// Only a recyclable object that is currently pressed makes the bin open or close; other
		// colliders are ignored.
		if (obj != null && obj.CanRecycle() && obj.IsPressed()) {
			m_Animation.CrossFade(m_OpenAnimation);
			SoundManager.Instance.CreateAudio(m_OpenSound, 0f, false, transform);
		}
	}

	public override void ColliderExits(PhysicsBody p){
		base.ColliderExits(p);
		var obj = p.GetRoot().GetComponent<DynamicObject>();
		if (obj != null && obj.CanRecycle() && obj.IsPressed()) {
			m_Animation.CrossFade(m_CloseAnimation);
			SoundManager.Instance.CreateAudio(m_CloseSound, 0f, false, transform);
		}
	}
	
	public override void PostLoad(){
		base.PostLoad();
		m_DynamicSimulations.Create(transform.position, transform);
	}
	
	void FixedUpdate(){
		m_FrameCounter++;
		// Updates once every ten physics steps. Resetting the counter to 0 keeps it small.
		if(m_FrameCounter%10==0){
			m_DynamicSimulations.Update(transform.position);
			m_FrameCounter = 0;
		}
	}
	
	protected override void OnDestroy(){
		// Null here means Init never ran, so there is nothing to stop.
		if(m_DynamicSimulations!=null){
			m_DynamicSimulations.Stop(transform.position, transform);
		}
		base.OnDestroy();
	}
}
