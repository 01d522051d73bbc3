/*
 * While the head is held, turns m_Transform to face from the line's next-to-last point toward
 * m_To, offset by 30 degrees and mirrored through the Y scale. Releasing resets its rotation and
 * scale.
 */
using UnityEngine;
using System.Linq;

public class ColorDragonHeadRotation : InteractableObject
{
	[SerializeField]protected Transform m_Transform;
	[SerializeField]protected Transform m_To;
	[SerializeField]protected AdvancedLineOnTransforms m_Line;

	public override void ActionStay(Vector3 mousePosition)
	{
		base.ActionStay(mousePosition);

		var from = m_Line.GetPreEndPosition();
		var dragDirection = (Vector2)(m_To.position - from);
		var flip = dragDirection.x > 0;
		var targetAngle = -90f - Geometry.Angle(dragDirection);
		// A drag pointing to the right has positive x, so it sets flip and adds 30; a drag to the
		// left subtracts 30.
		targetAngle += flip ? 30 : -30;

		GetParentObject().Run<ColorDragonFlipDragger>(d=>
		{
			// A flipped dragger mirrors the result: an angle of -60 becomes 180 - (-60) = 240, and
			// flip is toggled.
			if(d.GetFlip())
			{
				flip = !flip;
				targetAngle = 180 - targetAngle;
			}
		});

		m_Transform.localEulerAngles = new Vector3(0, 0, targetAngle);
		m_Transform.localScale = new Vector3(1 , flip ? -1 : 1, 1);
	}

	public override void ActionUp(Vector3 mousePosition)
	{
		base.ActionUp(mousePosition);

		m_Transform.localEulerAngles = Vector3.zero;
		m_Transform.localScale = Vector3.one;
	}
}
