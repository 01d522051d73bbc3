/*
 * Reparents one prop transform onto a character's DepartMarker and tweens it to a configured pose.
 * Awake saves the original parent and local pose, and MoveBack restores them. Move sets the moved
 * flag only when a marker with the matching name exists under the given transform, and IsMoved
 * reports that flag.
 */
using UnityEngine;

public class DepartObject : AdvancedMonoBehaviour
{
	[SerializeField]
	protected Transform m_DepartTransform;
	[SerializeField]
	protected string m_DestinationName;
	[SerializeField]
	protected Vector3 m_DepartPosition;
	[SerializeField]
	protected Vector3 m_DepartRotation;
	[SerializeField]
	protected Vector3 m_DepartScale;
	[SerializeField]
	protected Vector3 m_DepartPositionForGiant;
	[SerializeField]
	protected float m_DepartTime = 0.3f;

	protected Transform m_Parent;
	protected Vector3 m_Position;
	protected Vector3 m_Rotation;
	protected Vector3 m_Scale;
	protected bool m_Moved;

	protected void Awake()
	{
		m_Parent = m_DepartTransform.parent;
		m_Position = m_DepartTransform.localPosition;
		m_Rotation = m_DepartTransform.localEulerAngles;
		m_Scale = m_DepartTransform.localScale;
	}

	public void MoveBack()
	{
		m_DepartTransform.parent = m_Parent;
		TweenAdaptive.Begin(m_DepartTransform)
					.Stop()
					.LocalPosition(m_Position, m_DepartTime)
					.LocalRotation(m_Rotation, m_DepartTime)
					.LocalScale(m_Scale, m_DepartTime)
					.Go();
		m_Moved = false;
	}

	public void Move(Transform t, bool giant)
	{
		StaticRunChilds<DepartMarker, ObjectBase>(t, (DepartMarker d) =>
		{
			if (d.Name == m_DestinationName)
			{
				m_DepartTransform.parent = d.transform;
				// Dividing by the marker's world x scale cancels inherited scaling: a marker with
				// lossy scale 2 and a target scale of 1 gives a local scale of 0.5, so the prop
				// shows at scale 1.
				Vector3 scale = m_DepartScale / Mathf.Abs(d.transform.lossyScale.x);// no scaling in hierarchy
				Vector3 pos = m_DepartPosition;
				if(giant && m_DepartPositionForGiant != Vector3.zero)
				{
					pos = m_DepartPositionForGiant;
				}
				TweenAdaptive.Begin(m_DepartTransform)
							.Stop()
							.LocalPosition(pos, m_DepartTime)
							.LocalRotation(m_DepartRotation, m_DepartTime)
							.LocalScale(scale, m_DepartTime)
							.Go();
				m_Moved = true;
			}
		});
	}

	public bool IsMoved()
	{
		return m_Moved;
	}
}
