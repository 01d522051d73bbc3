/*
 * Turns pointer drags and edge hovering into horizontal camera motion with inertia. While the
 * pointer is held, the camera eases toward the drag offset within soft limits. After release,
 * Update either pulls it back inside the hard limits or lets the drag power decay. Every
 * displacement also shifts dragged objects by the same delta and refreshes continuous physics.
 */
using System.Linq;
using UnityEngine;

public class CameraUserMover : CameraUserMoverBase
{
    public override void ProcessCameraInputsDown(Vector2 position)
    {
        if (!GetComponent<CameraControll>().IsInSelectorArea(position))
        {
            base.ProcessCameraInputsDown(position);
        }
    }

    public override void ProcessCameraInputsHold(Vector2 position)
    {
        if (m_InputDown)
        {
            // The offset is measured from the press point, not from the previous frame, and only
            // its horizontal part is kept.
            m_Diference = position - m_CameraStartPosition;
            m_Diference.y = 0;
            m_Diference.z = 0;
            AddDragPower(Mathf.Abs(Input.GetAxis("Mouse X")));
            m_DragPower = Mathf.Clamp01(GetAvarageDragPower());
            Vector3 position1 = GetLocalPosition();
            Vector3 limited = GetComponent<CameraFloorer>().LimitPositionForCamera(position1 - m_Diference, true);
            float distance = Vector2.Distance(position1, limited);
            // The step is the remaining distance times speed times frame time, so with speed 40
            // and a 0.016-second frame the camera covers 64% of the gap.
            DisplaceCamera(limited, distance * m_MoveSpeed * Time.deltaTime);
        }
    }

    protected override void Update()
    {
        if (!m_InputDown)
        {
            CameraFloorer floorer = GetComponent<CameraFloorer>();
            Vector3 pos = GetLocalPosition();
            // Runs while inertia remains, or while the position minus the last offset lies outside
            // the floor. Out-of-bounds positions are pulled back at half rate.
            if (m_DragPower > 0.01f || floorer.IsOutOfScreen(pos - m_Diference))
            {
                Vector3 position1 = pos;
                if (floorer.IsOutOfScreen(position1 - m_Diference))
                {
                    float distance = Vector2.Distance(position1, floorer.LimitPositionForCamera(position1 - m_Diference, false));
                    DisplaceCamera(floorer.LimitPositionForCamera(position1 - m_Diference, false), distance * m_MoveSpeed * Time.deltaTime / 2);
                }
                else
                {
                    m_InputDown = false;
                    // Drag power decays by 10% per frame, so starting from 1 it falls below the
                    // 0.01 threshold after 44 frames.
                    m_DragPower *= .9f;
                    float distance = Vector2.Distance(position1, floorer.LimitPositionForCamera(position1 - m_Diference, false));
                    DisplaceCamera(floorer.LimitPositionForCamera(position1 - m_Diference, false), distance * m_MoveSpeed * Time.deltaTime * m_DragPower);
                }
            }
        }
    }

    public override void ProcessDragToEgdes(Vector2 v, float ec)
    {
        v.x = Mathf.Clamp(v.x, 0, 1);
        Vector3 position = GetLocalPosition();
        float hhm1 = 1 - ec;
        // Requires ec between 0 and 1. With ec 0.1 and v.x 1, the offset is (1 − 1/0.9)/2 ≈ −0.056
        // times speed and frame time, then scaled by 2 × 1.5. Its size grows from zero at the
        // inner border of the edge band to the screen edge, and DisplaceCamera uses its absolute
        // value.
        float hhm2 = .15f / ec;
        if (v.x > 1 - ec)
        {
            float offset = (1 - (v.x / (hhm1))) / 2 * m_MoveSpeed * Time.deltaTime;
            DisplaceCamera(GetComponent<CameraFloorer>().LimitPositionForCamera(new Vector3(position.x + 3, position.y, position.z), false), 2 * offset * hhm2);
        }
        else if (v.x < ec)
        {
            float offset = (1 - ((1 - v.x) / hhm1)) / 2 * m_MoveSpeed * Time.deltaTime;
            DisplaceCamera(GetComponent<CameraFloorer>().LimitPositionForCamera(new Vector3(position.x - 3, position.y, position.z), false), 2 * offset * hhm2);
        }
        // Marks input as held, so the release branch of Update does not run inertia alongside edge
        // scrolling.
        m_InputDown = true;
    }

    protected override void DisplaceCamera(Vector3 to, float speed)
    {
        CameraControll cc = GetComponent<CameraControll>();
        Vector3 from = cc.GetLocalPosition();
        to.z = from.z;
        Vector3 anglePosition = Vector3.MoveTowards(from, to, Mathf.Abs(speed));
        cc.SetLocalPosition(anglePosition);
        Vector2 Dif = anglePosition - from;
        RegisterManager.Instance.GetComponent<DragObjectsRegistrator>().Positioning(Dif);
        cc.RefreshContinuesPhysics();
    }

    /// <summary>
    /// LateUpdate in the base calls this or MoveStoped every frame, so the flag stays registered
    /// exactly while the camera moves.
    /// </summary>
    protected override void MoveMade()
	{
		FrameManager.Instance.Register("camera_down");
	}

	protected override void MoveStoped()
	{
		FrameManager.Instance.Unregister("camera_down");
	}
}
