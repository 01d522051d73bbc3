/*
 * Base of all placement models. It holds the parameters, the owning BehaviourModelBase, a
 * destructed flag and an optional PostDragResolver, and it declares empty virtual hooks for
 * construction, input, finalization, state and per-frame updates. Run, RunChilds and GetTransform
 * all go through the parent, so SetParent must come before any of them. SetProcessing links the
 * Update, FixedUpdate and LateUpdate hooks to Unity's loop through a PlacementUpdate component.
 */
using UnityEngine;

public class PlacementModelBaseParams
{
	
}

public class PlacementModelBase
{
	protected PlacementModelBaseParams m_Parameters;
	protected PlacementModelBaseParams m_CtrParameters;
	protected BehaviourModelBase m_Parent;

	protected bool m_Destructed;

	/// <summary>
	/// Null unless a subclass creates it, so GetPostDragResolver can return null.
	/// </summary>
	protected PostDragResolver m_PostDragResolver;


	public void SetParameters(PlacementModelBaseParams parameters)
	{
		m_Parameters = parameters;
	}
	public PlacementModelBaseParams GetParameters()
	{
		return m_Parameters;
	}

	public void SetCtrParameters(PlacementModelBaseParams parameters)
	{
		m_CtrParameters = parameters;
	}

	public void SetParent(BehaviourModelBase parent)
	{
		m_Parent = parent;
	}
	public BehaviourModelBase GetParent()
	{
		return m_Parent;
	}

	public void Run<T>(ComponentRunnerDelegate<T>.Run f) where T : UnityEngine.MonoBehaviour
	{
		m_Parent.Run<T>(f);
	}
	public void RunChilds<T>(ComponentRunnerDelegate<T>.Run f) where T : UnityEngine.MonoBehaviour
	{
		m_Parent.RunChilds<T>(f);
	}

	public Transform GetTransform()
	{
		return m_Parent.transform;
	}

	public virtual void Construct()
	{

	}
	public virtual void InputActionDown(Vector2 worldPos, int index)
	{

	}
	public virtual void InputActionStay(Vector2 worldPos)
	{

	}
	public virtual void InputActionUp(Vector2 worldPos)
	{

	}
	public virtual void InstantFinalization()
	{

	}
	public virtual string GetState()
	{
		return string.Empty;
	}
	public virtual void ApplyState(string state)
	{

	}
	public virtual void RefreshActionAnimation()
	{

	}
	public virtual void FixedUpdate()
	{
	}
	public virtual void Update()
	{
	}
	public virtual void LateUpdate()
	{
	}
	public virtual void Destruct()
	{
		m_Destructed = true;
	}
	public bool IsDestructed()
	{
		return m_Destructed;
	}

	/// <summary>
	/// Vector3 is a struct, so this returns a changed copy and leaves the caller's vector alone.
	/// </summary>
	protected Vector3 SetZet(Vector3 p,float z)
	{
		p.z = z;
		return p;
	}

	public virtual bool ByPassToCamera()
	{
		return false;
	}

	public void SetProcessing(bool s)
	{
		// Unity destroys components only at the end of the frame. Clearing the delegates first
		// keeps a doomed PlacementUpdate from calling an old model for the rest of the frame.
		AdvancedMonoBehaviour.StaticRun<PlacementUpdate>(GetTransform(), (PlacementUpdate cc) =>{cc.Set(null, null, null);});//Empty all should remove all.

		AdvancedMonoBehaviour.StaticRun<PlacementUpdate>(GetTransform(),(PlacementUpdate cc)=> { GameObject.Destroy(cc); });

		// After this step there is either no PlacementUpdate or a single fresh one bound to this
		// model.
		if (s == true)
		{
			var r = GetTransform().gameObject.AddComponent<PlacementUpdate>();
			r.Set(FixedUpdate, Update, LateUpdate);
			
		}
	}
	
	public PostDragResolver GetPostDragResolver()
	{
		return m_PostDragResolver;
	}
}
