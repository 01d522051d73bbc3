/*
 * Blends field of view and pitch toward targets, with no callback or frame registration.
 * StartMoving stops the camera tween and records the start and target values, and Update steps
 * both linearly until they match.
 */
using UnityEngine;

public class MapCameraMapIntroMover: MapCameraMoverBase
{
    protected float m_Speed;

    protected float m_FieldView;
    protected float m_FieldViewTarget;

    protected float m_Angle;
    protected float m_AngleTarget;

    public void StartMoving(float fv, float a)
    {
        Camera cam = GetComponent<CameraControllBase>().GetCamera();
        m_FieldView = cam.fieldOfView;
        m_FieldViewTarget = fv;
        TweenAdaptive.Begin(cam.transform).Stop();
        m_Angle = cam.transform.localEulerAngles.x;
        m_AngleTarget = a;
    }

    private void Update()
    {
        // m_Speed ramps from 0 to 1 in half a second. At full speed, field of view moves 40
        // degrees per second and pitch moves 10 degrees per second, with no slowing near the
        // target.
        m_Speed = Mathf.Clamp01(m_Speed + 2f * Time.deltaTime);

        if (m_FieldView != m_FieldViewTarget || m_Angle != m_AngleTarget)
        {
            m_FieldView = Mathf.MoveTowards(m_FieldView, m_FieldViewTarget, m_Speed * 40f * Time.deltaTime);
            Camera cam = GetComponent<CameraControllBase>().GetCamera();
            cam.fieldOfView = m_FieldView;

            m_Angle = Mathf.MoveTowards(m_Angle, m_AngleTarget, m_Speed * 10f * Time.deltaTime);
            Vector3 local = cam.transform.localEulerAngles;
            local.x = m_Angle;
            cam.transform.localEulerAngles = local;
        }
    }
}
