/*
 * Front end for map input. It registers itself as the singleton and plugs in the map drag
 * handling. Positions pass through unchanged. Mouse capture is skipped while the pointer is over a
 * UI element or when no event system exists.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MapInputProcess: InputProcessBase
{
    public static MapInputProcess Instance;

    public void Awake()
    {
        this.InstanceStart(ref Instance);
        m_Drag = new MapCameraDragInputs();
    }

    protected void OnDestroy()
    {
        this.InstanceStop(ref Instance);
    }

    protected override Vector3 ScreenPointToRay(Vector3 p)
    {
        return p;
    }

    protected override void StopCameraInertion()
    {
    }

    protected override void CaptureMouseStates()
    {
        if (EventSystem.current == null || EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }
        base.CaptureMouseStates();
    }
}
