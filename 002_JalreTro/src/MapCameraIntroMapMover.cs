/*
 * Eases the map camera from the intro framing into the map view. StartMoving starts a delayed
 * position tween and records the current and target field of view and pitch. Update then steps
 * both values toward their targets each frame. Once both match, the GUI group hidden under the
 * "MapAnimation" key is shown and the callback runs once. A frame key built from this instance's
 * hash stays registered from StartMoving until completion or destruction.
 */
using UnityEngine;

public class MapCameraIntroMapMover: MapCameraMoverBase
{
    protected float m_Speed = 1f;

    protected float m_FieldView;
    protected float m_FieldViewTarget;

    protected float m_Angle;
    protected float m_AngleTarget;

    protected NoArgumentDelegate m_Delegate;

    /// <summary>
    /// The position tween waits 0.4 s and then runs for 0.3 s. Pitch is read from localEulerAngles,
    /// which reports 0 to 360, so a must be in that range because the stepping below does not wrap.
    /// </summary>
    public void StartMoving(Vector3 to, float fv, float a, NoArgumentDelegate d)
    {
        m_Delegate = d;
        Camera cam = GetComponent<CameraControllBase>().GetCamera();
        TweenAdaptive.Begin(cam.transform).Delay(0.4f).LocalPosition(to, 0.3f).SmoothIn(10f).SmoothOut(0.03f).Go();
        m_Angle = cam.transform.localEulerAngles.x;
        m_AngleTarget = a;
        m_FieldView = cam.fieldOfView;
        m_FieldViewTarget = fv;
        FrameManager.Instance.Register("map_camera_move_" + GetHashCode());
    }

    private void Update()
    {        
        if (m_FieldView != m_FieldViewTarget || m_Angle != m_AngleTarget)
        {
            m_Speed = Mathf.Clamp01(m_Speed + 0.001f * Time.deltaTime);
            float speed = m_Speed * Time.deltaTime;

            {
                // The step shrinks as the gap closes. A 10 degree gap gives divider 1 (60 degrees
                // per second), and a 1 degree gap gives 0.2 (12 per second). The 0.025 floor keeps
                // a slow crawl so the value still lands exactly.
                float divider = Mathf.Clamp(Mathf.Abs(m_FieldView - m_FieldViewTarget) / 5f, 0.025f, 1f);
                m_FieldView = Mathf.MoveTowards(m_FieldView, m_FieldViewTarget, 60f * divider * speed);
                Camera cam = GetComponent<CameraControllBase>().GetCamera();
                cam.fieldOfView = m_FieldView;
            }
            {
                float divider = Mathf.Clamp(Mathf.Abs(m_Angle - m_AngleTarget) / 5f, 0.005f, 1f);
                m_Angle = Mathf.MoveTowards(m_Angle, m_AngleTarget, 25f * divider * speed);
                Camera cam = GetComponent<CameraControllBase>().GetCamera();
                Vector3 local = cam.transform.localEulerAngles;
                local.x = m_Angle;
                cam.transform.localEulerAngles = local;
            }
        }
        else
        {
            StateManager.Instance.GetState().SetGuiElementsVisible(true, "MapAnimation");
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
