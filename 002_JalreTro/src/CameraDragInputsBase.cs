/*
 * Stores one world position per pointer index and works out their average, with virtual hooks that
 * CameraDragInputs fills in.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraDragInputsBase
{
    protected Dictionary<int, Vector3> m_CameraDragPositions = new Dictionary<int, Vector3>();
    /// <summary>
    /// Only updates pointers already registered by ButtonDown, so a finger that grabbed an object
    /// never moves the camera through this call.
    /// </summary>
    public virtual void ButtonHold(int index, Vector3 worldPos)
    {
        if (m_CameraDragPositions.ContainsKey(index))
        {
            m_CameraDragPositions[index] = worldPos;
        }
    }
    public virtual void ButtonDown(int index, Vector3 worldPos)
    {

    }
    public virtual void ButtonUp(int index)
    {

    }
    public virtual void AllUp()
    {

    }
    public virtual void Process()
    {
        
    }
    /// <summary>
    /// Returns zero when nothing is held. Points (0,0,0) and (2,4,0) give (1,2,0).
    /// </summary>
    protected Vector3 GetAveragePosition()
    {
        Vector3 result = Vector3.zero;
        var count = m_CameraDragPositions.Count;
        if (count > 0)
        {
            foreach (var v in m_CameraDragPositions.Values)
            {
                result += v;
            }
            result /= (float)count;
        }
        return result;
    }
}
