/*
 * Zooms back out from an island. StartMoving plays the island-out sound, stops the camera tween,
 * shows labels again, enables all map buttons and registers a frame key. Update widens the field
 * of view toward the target, and on arrival releases the key and runs the callback once.
 */
using UnityEngine;

public class MapCameraIslandZoomOutMover : MapCameraMoverBase
{
    protected Vector3 m_Position;

    protected float m_FieldView;
    protected float m_FieldViewTarget;

    protected NoArgumentDelegate m_Delegate;

    protected float m_ZoomSpeed = 0;

    public void StartMoving(float view, NoArgumentDelegate d)
    {
        SoundManager.Instance.CreateAudio(MapSounds.Map_IslandOut, 0f, false, transform);
        m_Delegate = d;

        Camera cam = GetComponent<CameraControllBase>().GetCamera();
        m_FieldView = cam.fieldOfView;
        m_FieldViewTarget = view;
        TweenAdaptive.Begin(cam.transform).Stop();
        MapStartComponent.Instance.SetLabels(true);
        SetButtons(false, false, 0);
        FrameManager.Instance.Register("map_camera_move_" + GetHashCode());
    }

    private void Update()
    {
        m_ZoomSpeed = Mathf.MoveTowards(m_ZoomSpeed, 1f, 2f * Time.deltaTime);

        if (m_FieldView != m_FieldViewTarget)
        {
            // This uses the same gap-scaled easing as zooming in, but peaks at 65 degrees per
            // second. For example, a 3.5 degree gap gives divider 0.5, so the rate is 32.5 per
            // second once m_ZoomSpeed has reached 1.
            float divider = Mathf.Clamp(Mathf.Abs((m_FieldView - m_FieldViewTarget) / 7f), 0.05f, 1f);
            m_FieldView = Mathf.MoveTowards(m_FieldView, m_FieldViewTarget, divider * m_ZoomSpeed * 65f * Time.deltaTime);
            Camera cam = GetComponent<CameraControllBase>().GetCamera();
            cam.fieldOfView = m_FieldView;
        }
        else
        {
            if (m_Delegate != null)
            {
                FrameManager.Instance.Unregister("map_camera_move_" + GetHashCode());
                m_Delegate();
                m_Delegate = null;
            }
        }
    }

    protected void OnDestroy()
    {
        FrameManager.Instance.Unregister("map_camera_move_" + GetHashCode());
    }
}
