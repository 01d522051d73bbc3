/*
 * Glides the camera to a set point after an optional delay and hides the point-mover GUI elements
 * while attached. In ToBase mode it stops at the point and unregisters its frame flag. MoveToGame
 * retargets to the floor's base height; on arrival it hands control to a new user mover and
 * destroys itself, and OnDestroy then restores the GUI and the frame flag.
 */
using UnityEngine;

public class CameraPointMover : CameraMoverBase
{
    protected float m_Delay = 0;
    protected Vector3 m_Position;
    protected CameraPointMoverType m_Moving = CameraPointMoverType.ToBase;
    protected float m_Zet;
    
    protected float m_SetBackToGameXOffset;

    public void SetTargetPosition(Vector2 position)
    {
        m_Position = position;
    }
    public void SetBackToGameXOffset(float s)
    {
        m_SetBackToGameXOffset = s;
    }
    public void SetDelay(float delay)
    {
        m_Delay = delay;
    }

    protected void Awake()
	{
        StateManager.Instance.GetState().SetGuiElementsVisible(false,"PointMover");
		// The hash code makes the key unique per instance, so two movers do not share a
		// registration.
		FrameManager.Instance.Register("point_mover" + GetHashCode());
	}

    protected void OnDestroy()
    {
        // Checks that the managers still exist, since they may already be gone when the scene is
        // torn down.
        if (StateManager.Instance != null && StateManager.Instance.GetState() != null)
        {
            StateManager.Instance.GetState().SetGuiElementsVisible(true, "PointMover");
        }

        if(FrameManager.Instance != null)
        {
            FrameManager.Instance.Unregister("point_mover" + GetHashCode());
        }
    }

    protected void Update()
    {
        if (m_Delay > 0)
        {
            m_Delay -= Time.deltaTime;
            return;
        }

        if (m_Moving == CameraPointMoverType.ToBase || m_Moving == CameraPointMoverType.ToGame)
        {
            float Distance = Vector2.Distance(GetComponent<CameraControllBase>().GetLocalPosition(), m_Position);
            // Speed scales with the distance clamped to the range 0.01–2, times 5 per second: at
            // distance 1 and a 0.02-second frame the step is 0.1 units.
            float Multiplyer = Mathf.Clamp(Distance, 0.01f, 2);
            DisplaceCamera(m_Position, Multiplyer * 5 * Time.deltaTime);
            if (Distance < 0.005f)
            {
                if(m_Moving == CameraPointMoverType.ToGame)
                {
                    gameObject.AddComponent<CameraUserMover>();
                    DestroyImmediate(this);
                }
                else
                {
                    m_Moving = CameraPointMoverType.NoMove;
                    FrameManager.Instance.Unregister("point_mover" + GetHashCode());
                }
            }
        }
    }

    public void MoveToGame()
    {
        m_Moving = CameraPointMoverType.ToGame;
        Rect rect = GetComponent<CameraFloorer>().GetCurrentFloorRect();
        CameraControllBase control = GetComponent<CameraControllBase>();
        // Shifts the stored x by the configured offset and drops y to the current floor's base
        // height.
        m_Position = new Vector3(m_Position.x + m_SetBackToGameXOffset, rect.y + control.GetInitialOrthoSize(), control.GetLocalPosition().z);
        FrameManager.Instance.Register("point_mover" + GetHashCode());

        StateManager.Instance.GetState().SetGuiElementsVisible(true, "PointMover");
    }
}
