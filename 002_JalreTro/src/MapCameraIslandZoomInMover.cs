/*
 * Zooms the camera onto an island. StartMoving optionally plays the island-in sound, tweens the
 * camera to the island position, hides labels and the home button, enables all map buttons and
 * registers a frame key. Update then narrows the field of view toward the target. On arrival the
 * chosen island's button is disabled, the key is released and the callback runs once. Destruction
 * restores the home button.
 */
using UnityEngine;

public class MapCameraIslandZoomInMover: MapCameraMoverBase
{
    protected float m_Speed;
    protected Vector3 m_Position;

    protected float m_FieldView;
    protected float m_FieldViewTarget;

    protected NoArgumentDelegate m_Delegate;

    protected float m_ZoomSpeed = 0;

    protected int m_IslandIndex;

    public void StartMoving(Vector3 position, float view, bool audio, NoArgumentDelegate d, int islandIndex)
    {
        if (audio)
        {
            SoundManager.Instance.CreateAudio(MapSounds.Map_IslandIn, 0f, false, transform);
        }
        m_IslandIndex = islandIndex;
        m_Delegate = d;
        m_Speed = 50f;
        m_Position = position;
        Camera cam = GetComponent<CameraControllBase>().GetCamera();
        TweenAdaptive.Begin(cam.transform).LocalPosition(position, 0.08f).SmoothIn(10f).SmoothOut(0.1f).Go();
        m_FieldView = cam.fieldOfView;
        m_FieldViewTarget = view;
        MapStartComponent.Instance.SetLabels(false);
        MapBack.Instance.SetHome(false);
        SetButtons(false, false, 0);
        FrameManager.Instance.Register("map_camera_move_" + GetHashCode());
    }

    private void Update()
    {
        // m_ZoomSpeed ramps from 0 to 1 over 0.5 s, which softens the start of the zoom.
        m_ZoomSpeed = Mathf.MoveTowards(m_ZoomSpeed, 1f, 2f * Time.deltaTime);

        if (m_FieldView != m_FieldViewTarget)
        {
            // The rate is divider × 50 degrees per second at full ramp. A 14 degree gap gives
            // divider 2, clamped to 1 (50 per second). A 0.35 gap gives 0.05 (2.5 per second), so
            // the zoom slows near the end but never stalls.
            float divider = Mathf.Clamp(Mathf.Abs((m_FieldView - m_FieldViewTarget) / 7f), 0.05f, 1f);
            m_FieldView = Mathf.MoveTowards(m_FieldView, m_FieldViewTarget, divider * m_ZoomSpeed * m_Speed * Time.deltaTime);
            Camera cam = GetComponent<CameraControllBase>().GetCamera();
            cam.fieldOfView = m_FieldView;
        }
        else
        {
            if (m_Delegate != null)
            {
                SetButtons(false, true, m_IslandIndex);
                FrameManager.Instance.Unregister("map_camera_move_" + GetHashCode());
                m_Delegate();
                m_Delegate = null;
            }
        }
    }

    protected void OnDestroy()
    {
        MapBack.Instance.SetHome(true);
        FrameManager.Instance.Unregister("map_camera_move_" + GetHashCode());
    }
}
