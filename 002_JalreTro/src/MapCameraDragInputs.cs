/*
 * Turns map pointer events into camera mover calls. Active pointers are kept by index, and their
 * average position drives the current mover. Any change in the set of pointers ends the running
 * drag and starts a new one at the new average.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapCameraDragInputs : CameraDragInputs
{
    public override void ButtonDown(int index, Vector3 worldPos)
    {
        // A repeated down for a pointer already held is ignored.
        if (m_CameraDragPositions.ContainsKey(index) == false)
        {
            // A second finger first ends the running drag. The jump in the average position then
            // starts a fresh drag instead of becoming a sudden pan.
            if (m_CameraDragPositions.Count > 0)
            {
                MapCameraControll.Instance.GetComponent<CameraMoverBase>().ProcessCameraInputsUp();
            }

            m_CameraDragPositions[index] = worldPos;
            MapCameraControll.Instance.GetComponent<CameraMoverBase>().ProcessCameraInputsDown(GetAveragePosition());
        }
    }

    public override void ButtonUp(int index)
    {
        MapCameraControll.Instance.GetComponent<CameraMoverBase>().ProcessCameraInputsUp();
        m_CameraDragPositions.Remove(index);

        // If fingers are still down, dragging restarts from their new average.
        if (m_CameraDragPositions.Count > 0)
        {
            MapCameraControll.Instance.GetComponent<CameraMoverBase>().ProcessCameraInputsDown(GetAveragePosition());
        }
    }

    public override void AllUp()
    {
        // An up is sent only when a drag was in progress.
        if (m_CameraDragPositions.Count > 0)
        {
            MapCameraControll.Instance.GetComponent<CameraMoverBase>().ProcessCameraInputsUp();
        }

        m_CameraDragPositions.Clear();
    }

    public override void Process()
    {
        if (m_CameraDragPositions.Count > 0)
        {
            MapCameraControll.Instance.GetComponent<CameraMoverBase>().ProcessCameraInputsHold(GetAveragePosition());
        }
    }
}
