/*
 * Runs a one-off zoom. StartMoving places the camera, sets its pitch and starting field of view,
 * and registers with FrameManager. Update then eases the field of view to the target, and on
 * arrival unregisters and calls the callback once.
 */
using UnityEngine;

public class MapCameraGameMapMover : MapCameraMoverBase
{
	protected float m_FieldView;
	protected float m_FieldViewTarget;
	protected float m_Time = 0.1f;

	protected NoArgumentDelegate m_Delegate;

	public void StartMoving(Vector3 position, float fromFv, float toFv, float angle, NoArgumentDelegate d)
	{
		m_Delegate = d;
		Camera camera = GetComponent<CameraControllBase>().GetCamera();
		camera.transform.localPosition = position;

		TweenAdaptive.Begin(camera.transform).Stop();

		m_FieldView = fromFv;
		camera.fieldOfView = m_FieldView;
		m_FieldViewTarget = toFv;

		Vector3 angles = camera.transform.localEulerAngles;
		angles.x = angle;
		camera.transform.localEulerAngles = angles;

		SetButtons(false, false, 0);

		FrameManager.Instance.Register("map_camera_move_" + GetHashCode());
	}

	private void Update()
	{
		if (m_Time > 0)
		{
			// The first 0.1 s of updates is skipped; m_Time is never reset, so later moves start
			// at once.
			m_Time -= Time.deltaTime;
			return;
		}

		if (m_FieldView != m_FieldViewTarget)
		{
			// Speed in degrees per second is 65 × |gap|/10, clamped to 0.02..1 before the
			// multiply. A 30° gap moves at 65/s, a 5° gap at 32.5/s, and it is never slower than
			// 1.3/s.
			float ss = Mathf.Clamp(Mathf.Abs((m_FieldView - m_FieldViewTarget) / 10f), 0.02f, 1f);
			m_FieldView = Mathf.MoveTowards(m_FieldView, m_FieldViewTarget, ss * 65f * Time.deltaTime);
			GetComponent<CameraControllBase>().GetCamera().fieldOfView = m_FieldView;
			return;
		}
		else if (m_Delegate != null)
		{
			FrameManager.Instance.Unregister("map_camera_move_" + GetHashCode());
			m_Delegate();
			m_Delegate = null;
		}
	}

	protected void OnDestroy()
	{
		FrameManager.Instance.Unregister("map_camera_move_" + GetHashCode());
	}
}
