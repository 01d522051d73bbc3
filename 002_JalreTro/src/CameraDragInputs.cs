/*
 * Turns any number of held pointers into one camera drag by passing their average world position
 * to every camera mover. Each pointer index keeps its last position in the base dictionary.
 * Whenever the set of pointers changes, the movers get an up followed by a down at the new
 * average, so the drag restarts from the new centre instead of jumping to it. Process sends the
 * current average every frame while anything is held.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraDragInputs : CameraDragInputsBase
{
    /// <summary>
    /// An index that is already held is ignored, so a second call for the same pointer has no
    /// effect.
    /// </summary>
    public override void ButtonDown(int index, Vector3 worldPos)
    {
        if (CameraControll.Instance == null)
            return;
        if (!m_CameraDragPositions.ContainsKey(index))
        {
            if (m_CameraDragPositions.Count > 0)
            {
                CameraControll.Instance.Run((CameraMoverBase m) =>
                {
                    m.ProcessCameraInputsUp();
                });
            }
            m_CameraDragPositions[index] = worldPos;
            CameraControll.Instance.Run((CameraMoverBase m) =>
            {
                m.ProcessCameraInputsDown(GetAveragePosition());
            });
        }
    }
    /// <summary>
    /// Up is sent even for an index that was never tracked. If other pointers remain, the drag
    /// restarts at their average.
    /// </summary>
    public override void ButtonUp(int index)
    {
        if (CameraControll.Instance == null)
            return;
        CameraControll.Instance.Run((CameraMoverBase m) =>
        {
            m.ProcessCameraInputsUp();
        });
        m_CameraDragPositions.Remove(index);
        if (m_CameraDragPositions.Count > 0)
        {
            CameraControll.Instance.Run((CameraMoverBase m) =>
            {
                m.ProcessCameraInputsDown(GetAveragePosition());
            });
        }
    }
    /// <summary>
    /// Up is sent only if a drag was active, then every pointer is forgotten.
    /// </summary>
    public override void AllUp()
    {
        if (CameraControll.Instance == null)
            return;
        if (m_CameraDragPositions.Count > 0)
        {
            CameraControll.Instance.Run((CameraMoverBase m) =>
            {
                m.ProcessCameraInputsUp();
            });
        }
        m_CameraDragPositions.Clear();
    }
    public override void Process()
    {
        if (CameraControll.Instance == null)
            return;
        if (m_CameraDragPositions.Count > 0)
        {
            CameraControll.Instance.Run((CameraMoverBase m) =>
            {
                m.ProcessCameraInputsHold(GetAveragePosition());
            });
        }
    }
}
