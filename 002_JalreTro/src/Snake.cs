/*
 * Ties the physics bodies under the snake transform to the hidden creature's on state, enabling or
 * disabling them with it. They are enabled again when a showing transition finishes, and both
 * calls use one key from this instance's hash code.
 */
using UnityEngine;

public class Snake : HiddenCharacterBush2
{
    [SerializeField]
    protected Transform m_SnakeTransform;

	protected override void SetOn(bool on, bool silent)
	{
		base.SetOn(on, silent);

        AdvancedMonoBehaviour.StaticRunChilds<PhysicsBody>(
			m_SnakeTransform,
            (PhysicsBody b) =>
            {
                b.EnableBy(on, GetHashCode().ToString());
            });
	}

    protected override void OnFinish(bool on)
    {
		if (on)
		{
            AdvancedMonoBehaviour.StaticRunChilds<PhysicsBody>(
                m_SnakeTransform,
                (PhysicsBody b) =>
                {
                    b.EnableBy(true, GetHashCode().ToString());
                });
		}
    }
}
