/*
 * Keeps the shared state of the drag movers: press flag, start point, offset and a drag power
 * smoothed over recent samples. LateUpdate compares the camera position with the previous frame
 * and calls MoveMade or MoveStoped accordingly.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CameraUserMoverBase : CameraMoverBase
{
    protected bool m_InputDown;
    protected Vector3 m_Diference;
    protected float m_DragPower;
    protected float m_MoveSpeed = 40;
    protected Vector2 m_CameraStartPosition;
    private List<float> m_DragPowerList = new List<float>(30);

    private Vector3 m_PrevCameraPosition;

    public override void StopCameraInertion()
    {
        m_DragPowerList.Clear();
        m_DragPower = 0;
    }

    public override void ProcessCameraInputsUp()
    {
        m_InputDown = false;
    }

    public override void ProcessCameraInputsDown(Vector2 position)
    {
        m_CameraStartPosition = position;
        m_InputDown = true;
        m_DragPowerList.Clear();
        m_DragPower = 0;
    }

    virtual protected void Update() { }

    void LateUpdate()
    {
        Vector3 pos = GetLocalPosition();
        if (m_PrevCameraPosition != pos) MoveMade();
        else MoveStoped();
        m_PrevCameraPosition = pos;
    }

    virtual protected void MoveMade() { }
    virtual protected void MoveStoped() { }

    protected void AddDragPower(float value)
    {
        m_DragPowerList.Insert(0, value);
        // The newest sample goes first. Once the list reaches 30, the oldest is dropped, so at
        // most 29 samples are averaged.
        if(m_DragPowerList.Count >= 30) m_DragPowerList.RemoveAt(29);
    }

    protected float GetAvarageDragPower()
    {
        // An empty list returns 0, because Average throws on an empty sequence.
        if (m_DragPowerList.Count == 0) return 0;
        return m_DragPowerList.Average();
    }

    public override void PostSave() { }
}
