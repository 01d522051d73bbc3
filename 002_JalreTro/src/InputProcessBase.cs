/*
 * Polls touch input every frame and turns each finger's phase into down, hold or up calls keyed by
 * finger id. Subclasses override these calls and the screen-to-world conversion, while the
 * camera-drag helper gets the raw pointer events and is processed after polling. m_Touch tracks
 * which fingers are currently down for GetTouchCount.
 */
using System.Collections.Generic;
using UnityEngine;

public class InputProcessBase : AdvancedMonoBehaviour
{
    protected bool m_InputsEnabled = true;

    protected CameraDragInputs m_Drag = new CameraDragInputs();

    protected Dictionary<int, Vector2> m_TouchPositions = new Dictionary<int, Vector2>();
    protected HashSet<int> m_Touch = new HashSet<int>();

    /// <summary>
    /// Disabling first forces every pointer up hard, so nothing stays grabbed while input is off.
    /// </summary>
    public void EnableInputs(bool value)
    {
        if (!value)
        {
            ForceAllUpHard();
        }
        m_InputsEnabled = value;
    }

    protected void Update()
    {
        if (!m_InputsEnabled)
            return;
        CaptureMouseStates();

        m_Drag.Process();
    }

    protected virtual Vector3 ScreenPointToRay(Vector3 p) { return p; }
    protected virtual void StopCameraInertion() { }
    /// <summary>
    /// A touch with a finger id of 10 or more is skipped, which keeps
    /// ids inside the 10 placement slots. Began also stops camera inertia, and Ended and Canceled
    /// are handled the same way as a release.
    /// </summary>
    protected virtual void CaptureMouseStates()
    {
        for (int i = 0; i < Input.touchCount; i++)
        {
            var touch = Input.GetTouch(i);

            if (touch.fingerId >= 10)
            {
                continue;
            }
            else if (touch.phase == TouchPhase.Began)
            {
                m_Touch.Add(touch.fingerId);
                MouseDown(touch.fingerId, ScreenPointToRay(touch.position));
                StopCameraInertion();
            }
            else if (touch.phase == TouchPhase.Stationary || touch.phase == TouchPhase.Moved)
            {
                MouseHold(touch.fingerId, ScreenPointToRay(touch.position));
            }
            else if (touch.phase == TouchPhase.Ended)
            {
                m_Touch.Remove(touch.fingerId);
                MouseUp(touch.fingerId, ScreenPointToRay(touch.position));
            }
            else if (touch.phase == TouchPhase.Canceled)
            {
                m_Touch.Remove(touch.fingerId);
                MouseUp(touch.fingerId, ScreenPointToRay(touch.position));
            }
        }
    }

    /// <summary>
    /// Releasing the same index first means a repeated down ends the previous press cleanly.
    /// </summary>
    public virtual void MouseDown(int index, Vector3 worldPos)
    {
        MouseUp(index, worldPos);
        m_Drag.ButtonDown(index, worldPos);
        m_TouchPositions[index] = worldPos;
    }
    public virtual void MouseUp(int index, Vector3 worldPos)
    {
        m_Drag.ButtonUp(index);
        m_TouchPositions[index] = worldPos;
    }
    public virtual void MouseHold(int index, Vector3 worldPos)
    {
        m_Drag.ButtonHold(index, worldPos);
    }

    public virtual void ForceAllUpHard()
    {
        m_Drag.AllUp();
    }

    public virtual void ForceAllUpSoft()
    {
        m_Drag.AllUp();
    }

    /// <summary>
    /// Update does not run while the component is disabled, so touches that ended in that time
    /// would never leave the set; clearing it keeps the count correct.
    /// </summary>
    protected void OnEnable()
    {
        m_Touch.Clear();
    }
    public int GetTouchCount()
    {
        return m_Touch.Count;
    }
}
