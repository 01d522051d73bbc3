/*
 * Wraps the scene camera with conversion helpers and records its starting orthographic size and
 * the screen aspect ratio once in Awake. Bounds math elsewhere uses these stored values, so later
 * screen resizes or zooms do not change them. It also swaps the single mover and zoomer components
 * kept on this object.
 */
using UnityEngine;

public class CameraControllBase : InteractableObject
{
    [SerializeField] protected Camera m_Camera;
    [SerializeField] protected float m_MoveSpeed;
    protected float m_CameraAspectRatio;
    protected float m_InitialOrthoSize;

    protected override void Awake()
    {
        m_InitialOrthoSize = GetOrthoSize();
        m_CameraAspectRatio = (float) Screen.width / Screen.height;
    }
    public Camera GetCamera() { return m_Camera; }
    public float GetMoveSpeed() { return m_MoveSpeed; }
    public float GetInitialOrthoSize() { return m_InitialOrthoSize; }
    /// <summary>
    /// Initial size divided by current size, so an initial size of 5 zoomed to 2.5 gives 2.
    /// </summary>
    public float GetOrthoFinalScale() { return m_InitialOrthoSize / GetOrthoSize(); }
    public void Enable() { m_Camera.enabled = true; }
    public void Disable() { m_Camera.enabled = false; }
    public Vector3 ScreenToWorldPoint(Vector3 p) { return m_Camera.ScreenToWorldPoint(p); }
    public Ray ScreenPointToRay(Vector3 position) { return m_Camera.ScreenPointToRay(position); }
    public float GetOrthoSize() { return m_Camera.orthographicSize; }
    public float GetAspectRation() { return m_CameraAspectRatio; }
    public Vector3 WorldToViewportPoint(Vector3 worldPos) { return m_Camera.WorldToViewportPoint(worldPos); }
    public virtual void SetLocalPosition(Vector3 position)
    {
        m_Camera.transform.localPosition = position;
    }
    public Vector3 GetLocalPosition() { return m_Camera.transform.localPosition; }
    public T ChangeMover<T>() where T : CameraMoverBase
    {
        // DestroyImmediate removes the previous mover before the new one is added, so
        // GetComponent<CameraMoverBase> calls made right after, including in the new mover's
        // Awake, find only the new one.
        CameraMoverBase mover = gameObject.GetComponent<CameraMoverBase>();
        if (mover != null) DestroyImmediate(mover);
        return gameObject.AddComponent<T>();
    }
    public T ChangeZoomer<T>() where T : CameraZoomerBase
    {
        CameraZoomerBase zoomer = gameObject.GetComponent<CameraZoomerBase>();
        if (zoomer != null) DestroyImmediate(zoomer);
        return gameObject.AddComponent<T>();
    }

    
}
