using UnityEngine;

/// <summary>
/// Plays a two-state animation forward on press and back on release.
/// </summary>
public class TwoStateAnimOnDownUp : InteractableObject {
	[SerializeField] protected OptiTwoStateAnimationController m_Animation;
	
	public override void ActionDown(Vector3 mousePosition, int index){
		base.ActionDown(mousePosition, index);
		Open();
	}

	public override void ActionUp (Vector3 mousePosition)
	{
		base.ActionUp (mousePosition);
		Close();
	}

	public void Open(){
		m_Animation.Play(true);
	}
	
	public void Close(){
		m_Animation.Play(false);
	}
}
