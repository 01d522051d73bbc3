using UnityEngine;

/// <summary>
/// Copies a target's world position every LateUpdate; when m_PassZet is false, it keeps its own z.
/// </summary>
public class TransformPositionCopy : MonoBehaviour{
	[SerializeField] protected Transform m_Transform;
	[SerializeField] protected bool m_PassZet = true;

	protected void LateUpdate(){
		if(m_PassZet){
			transform.position = m_Transform.position;
		} else {
			transform.position = m_Transform.position.SetZ(transform.position.z);
		}
	}
}
