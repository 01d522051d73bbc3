/*
 * Keeps an object's game position apart from its render position while it is registered with a
 * depth-ordering hub from ZetArrangerRegistrator. While registered, the hub owns the render z:
 * SetGamePosition keeps that z and marks the hub dirty when the game z changes. When not
 * registered, the game and render positions are the same. RegisterToOrdering always unregisters
 * first, so an object sits in at most one hub at a time. The save hooks write the game position to
 * the transform for saving, then mark the hub dirty so it can reapply depth. AutoCalc derives
 * m_Distance from the children's depths.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using System.Linq;


//Here we will just update the ordering via z but the position donot change, and in draw time we will check the draw's own ordering hub.
public class DynamicPosition : PositionBase
{
}

public class PositionBase : InteractableObject
{
	[SerializeField]
	protected float m_Distance = 0.2f;
	
	protected float m_InitialDistance;

	protected PositionHub m_PositionHub;

	protected Vector3 m_Position;
	protected Vector3 m_RenderPosition;

	protected override void Awake()
	{
		m_InitialDistance = m_Distance;

	}

	public void RegisterToOrdering(bool leviathating)
	{
		if (RegisterManager.Instance != null)
		{
			UnregisterFromOrdering();

			var ordering = RegisterManager.Instance.GetComponent<ZetArrangerRegistrator>();
			m_PositionHub = ordering.Register(this, leviathating);
			if (m_PositionHub != null)
			{
				m_PositionHub.SetDirty();
			}
			// Both positions are taken from the transform as it is now, so a caller must set z
			// before registering.
			m_Position = m_RenderPosition = transform.position;
		}
	}



	public void UnregisterFromOrdering()
	{
		if(m_PositionHub != null && RegisterManager.Instance != null)
		{
			var ordering = RegisterManager.Instance.GetComponent<ZetArrangerRegistrator>();
			ordering.Unregister(this, m_PositionHub);
			m_PositionHub.SetDirty();
			m_PositionHub = null;

			// On leaving a hub, the transform goes back to the game position.
			SetRenderPosition(m_Position);
		}
	}

	public void SetGamePosition(Vector3 position)
    {
		var last = m_Position;
		m_Position = position;
		if (m_PositionHub != null)
		{
			if (last.z != position.z)
			{
				m_PositionHub.SetDirty();
			}
			// For example, game position (1, 2, 5) with render z 3.7 puts the transform at (1, 2,
			// 3.7).
			SetRenderPosition(GameObjectHelper.SetZ(m_Position, m_RenderPosition.z));
		}
		else
		{
			SetRenderPosition(position);
		}
    }


	public override void ResetState()
	{
		base.ResetState();
		
		UnregisterFromOrdering();
		

	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		UnregisterFromOrdering();
	}

	public float GetDistance()
	{
		// For example, 0.2 × |local scale z of 2| + 0.015 = 0.415.
		return m_Distance * Mathf.Abs(transform.localScale.z) + 0.015f;
	}
	
	public void SetDistance(float d)
	{
		if(m_Distance!=d)
		{
			m_Distance = d;
			if(m_PositionHub!=null)
			{
				m_PositionHub.SetDirty();
			}
		}
	}
	//Depricated GetPosition=Getter(Z) :Use Specified Ones
	public Vector3 GetGamePosition()
	{
		return m_Position;
	}
	public Vector3 GetRenderPosition()
	{
		return m_RenderPosition;
	}
	public virtual void SetRenderPosition(Vector3 p)
	{
		m_RenderPosition = p;
		transform.position = p;
	}

	public override void PreSave()
	{
		if(m_PositionHub!=null)
		{
			// While the object is in a hub, the transform shows the render z. PreSave swaps in the
			// game position, and PostSave marks the hub dirty so it can apply the render z again.
			SetRenderPosition(m_Position);
		}
	}
	public override void PostSave()
	{
		if (m_PositionHub != null)
		{
			m_PositionHub.SetDirty();
		}
	}

	//Debug info
	public PositionHub GetHub()
	{
		return m_PositionHub;
	}

	[Button("Auto calc depth")]
	public void AutoCalc()
	{
		Vector3 iPos = transform.position;

		// dist becomes the smallest child z offset and fix the largest positive one. Children are
		// pushed back by fix so none lies at a greater z than the object. For example, offsets
		// -0.1 and 0.05 give dist -0.15 after the shift, so the result is 0.15.
		float dist = float.MaxValue;
		float fix = 0;
		RunChilds<Transform>((Transform t) =>
		{
			var ndist = t.position.z - iPos.z;
			if (ndist > 0)
			{
				fix = Mathf.Max(fix, ndist);
			}
			if (dist > ndist)
			{
				dist = ndist;
			}
		});

		if (fix > 0)
		{
			dist -= fix;
			RunChilds<Transform>((Transform t) =>
			{
				var p = t.position;
				p.z -= fix;
				t.position = p;
			});
		}
		dist = -dist;
		m_InitialDistance = m_Distance = dist;
		Debug.Log(name + " " + fix + " " + dist);
		// A result over 0.05 is also logged as a warning.
		if (dist > 0.05f)
		{
			Debug.LogWarning(name + " " + fix + " " + dist);
		}
	}
}
