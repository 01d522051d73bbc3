/*
 * While dragging, the ball's viewport position goes to the camera movers, so the camera can follow
 * the ball toward the screen edges.
 */
using UnityEngine;

public class PandoraBallDragPlacementModel : LeviathanInertionDragPlacementModel
{
	protected override void MoveCamera(Vector3 worldPos)
	{
		Vector3 pos = CameraControll.Instance.WorldToViewportPoint(worldPos);

		CameraControll.Instance.Run<CameraMoverBase>((CameraMoverBase m) =>
			{
				m.ProcessDragToEgdes(pos, 0.03f);
			});
	}
}
