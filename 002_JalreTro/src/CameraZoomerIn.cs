/*
 * Eases the camera's orthographic size toward a value set by SetZoom, after an optional delay. It
 * moves at 3 units per second, rescales the camera transform in proportion to the initial size,
 * and calls OnZooming on every step until the target is reached.
 */
using UnityEngine;

public class CameraZoomerIn : CameraZoomerBase
{
    protected float m_Delay = 0f;
    protected float m_Zoom = 0f;

    protected float m_PrevOrthoSize;
    
    protected void Awake()
    {
        m_PrevOrthoSize = CameraControll.Instance.GetOrthoSize();
    }

    public void SetZoom(float z)
    {
        m_Zoom = z;
    }

    protected void Update()
    {
        // While the delay is positive, each frame only counts it down in seconds, and no zoom step
        // happens.
        if (m_Delay > 0)
        {
            m_Delay -= Time.deltaTime;
            return;
        }

        var cl = GetComponent<CameraControllBase>();
        var cam = cl.GetCamera();
        var p = cam.transform.localPosition;
        var curOrthoSize = m_Zoom;


        if (curOrthoSize != m_PrevOrthoSize)
        {
            // Example: previous size 5, target 6 and deltaTime 0.02 give 5.06 this frame.
            // MoveTowards never overshoots the target.
            curOrthoSize = Mathf.MoveTowards(m_PrevOrthoSize, curOrthoSize, 3f * Time.deltaTime);

            cam.orthographicSize = curOrthoSize;

            var factor = curOrthoSize / cl.GetInitialOrthoSize();

            cam.transform.localScale = new Vector3(factor, factor, 1f);

            m_PrevOrthoSize = curOrthoSize;

            OnZooming();
        }
    }

    public void SetDelay(float delay)
    {
        m_Delay = delay;
    }
}
