/*
 * Restarts its animation from the beginning each time the object is dropped, and stops it when the
 * pointer is released or the state is reset.
 */
using UnityEngine;

public class CatMouseDynamicObject : DynamicObject
{
	[SerializeField]
	protected Animation m_Animation;

	public override void ObjectDrop()
	{
		base.ObjectDrop();

        m_Animation.Stop();
		m_Animation.Play();
	}

    public override void ActionUp(Vector3 mousePosition)
    {
        base.ActionUp(mousePosition);

        m_Animation.Stop();
    }

    public override void ResetState()
    {
        base.ResetState();

        m_Animation.Stop();
    }
}
