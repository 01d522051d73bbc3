/*
 * Lets the player pan the map by dragging. Each held input is projected onto a fixed plane, and
 * the world delta since the last input moves the camera the opposite way. After release, the last
 * delta keeps moving the camera while its drag power decays. Camera targets are clamped to a fixed
 * rectangle. A frame key stays registered from the press until the inertia dies out.
 */
using UnityEngine;

public class MapCameraUserDragMover : CameraUserMoverBase
{
    protected float m_DragOverAll = 0;
    protected Vector2 m_DragOverAllPosition;

    public override void Start()
    {
        base.Start();
        // The drag mover starts with the world button disabled and every island button enabled.
        MapCameraMoverBase.SetButtons(true, false, 0);
    }

    protected override void DisplaceCamera(Vector3 to, float speed)
    {
        // x is kept within -47..43 and z within -52..15, and each call moves at most |speed|
        // toward the target. Stopping the tween keeps it from overriding the drag.
        to.x = Mathf.Clamp(to.x, -47.0f, +43.0f);
        to.z = Mathf.Clamp(to.z, -52.0f, +15.0f);

        CameraControllBase cc = GetComponent<CameraControllBase>();
        Vector3 position = Vector3.MoveTowards(cc.GetLocalPosition(), to, Mathf.Abs(speed));
        cc.SetLocalPosition(position);
        TweenAdaptive.Begin(cc.transform).Stop();
    }

    public override void ProcessCameraInputsDown(Vector2 position)
    {
        base.ProcessCameraInputsDown(position);

        m_DragOverAll = 0f;
        m_DragOverAllPosition = position;
        FrameManager.Instance.Register("map_camera_move_"+GetHashCode());
    }

    public override void ProcessCameraInputsHold(Vector2 position)
    {
        if (m_InputDown)
        {
            float pd = m_DragOverAll;
            m_DragOverAll += Vector2.Distance(m_DragOverAllPosition, position);
            // Buttons are released only once, when the total pointer travel first crosses 15. This
            // way a press that turns into a drag does not act as a button press.
            if(pd < 15f && m_DragOverAll >= 15f)
            {
                MapStartComponent.Instance.UnpressButtons();
            }
            m_DragOverAllPosition = position;

            m_Diference = PositionConvertion(position) - PositionConvertion(m_CameraStartPosition);
            m_CameraStartPosition = position;
            // The vertical part of the projected delta is folded into z at 35% and then dropped,
            // so the camera moves only horizontally.
            m_Diference.z += m_Diference.y * 0.35f;
            m_Diference.y = 0f;

            AddDragPower(m_Diference.magnitude);
            m_DragPower = Mathf.Clamp01(GetAvarageDragPower());

            Vector3 pos = GetLocalPosition();
            // Subtracting the delta moves the camera against the pointer, so the map appears to
            // stay under the finger.
            Vector3 p = pos - m_Diference;
            float dist = Vector3.Distance(pos, p);
            DisplaceCamera(p, dist * GetComponent<CameraControllBase>().GetMoveSpeed() * Time.deltaTime);
        }
    }

    protected override void Update()
    {
        // This is the inertia step: after release, the last delta keeps being applied, scaled by
        // the decaying m_DragPower.
        if (m_InputDown == false && m_DragPower > 0.01f)
        {
            Vector3 pos = GetLocalPosition();
            float dist = Vector3.Distance(pos, pos - m_Diference);
            DisplaceCamera(pos - m_Diference, dist * GetComponent<CameraControllBase>().GetMoveSpeed() * Time.deltaTime * m_DragPower);
        }
    }

    protected void FixedUpdate()
    {
        if (m_InputDown == false && m_DragPower > 0f)
        {
            // Drag power decays by 0.8 per fixed step. Starting from 1, it falls below 0.0001
            // after 42 steps, then it is zeroed and the frame key is released.
            m_DragPower *= 0.8f;
            if (m_DragPower < 0.0001f)
            {
                m_DragPower = 0f;
                FrameManager.Instance.Unregister("map_camera_move_" + GetHashCode());
            }
        }
    }

    protected void OnDestroy()
    {
        FrameManager.Instance.Unregister("map_camera_move_" + GetHashCode());
    }

    protected Vector3 PositionConvertion(Vector3 p)
    {
        Ray ray = GetComponent<CameraControllBase>().ScreenPointToRay(p);
        return IntersectPoint(ray.direction, ray.origin, new Vector3(0f,0.64278f, -0.766f), Vector3.zero);
    }

    private static Vector3 IntersectPoint(Vector3 rayVector, Vector3 rayPoint, Vector3 planeNormal, Vector3 planePoint)
    {
        // This is a ray-plane intersection. prod3 is the origin's offset along the normal divided
        // by the ray's component along the normal. Stepping back along the ray by that ratio lands
        // on the plane through planePoint.
        float diff = Vector3.Dot(rayPoint - planePoint, planeNormal);
        float prod1 = Vector3.Dot(rayVector, planeNormal);

        float prod3 = diff / prod1;
        return rayPoint - rayVector * prod3;
    }
}
