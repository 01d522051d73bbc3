/*
 * Each frame fits a secondary orthographic camera to the part of a world box, bounded by two
 * corner transforms, that the main camera currently sees. It measures the main camera's world
 * rectangle, clamps that into the box, then centres and sizes the secondary camera on the clamped
 * rectangle and sets its viewport as a fraction of the main view; the three steps depend on each
 * other and run in this order.
 */
using UnityEngine;

public class CameraSetResolution : MonoBehaviour
{
    [SerializeField] protected Transform m_LeftBottom;
    [SerializeField] protected Transform m_RightTop;
    [SerializeField] protected Camera m_Camera;

    Camera m_MainCamera;

    private Rect m_CameraWorldRect;
    private Vector3 m_CurLeftBottom;
    private Vector3 m_CurRightTop;

    public void SetTransforms(Transform l, Transform r)
    {
        m_LeftBottom = l;
        m_RightTop = r;
    }

    void Start()
    {
        m_MainCamera = Camera.main;
    }

    void LateUpdate()
    {   
        CalculateMainCameraWorldRect();
        RepositionCameraCorners();
        ApplyCameraValues();
    }

    private void ApplyCameraValues()
    {
        // Example: a main camera at (0,0) with size 5 and aspect 2 spans x -10..10 and y -5..5; a
        // box from (-4,-2) to (12,3) clamps to (-4,-2)..(10,3), giving centre (3, 0.5), aspect
        // 2.8, size 2.5 and a viewport 0.7 wide and 0.5 high.
        m_Camera.transform.position = (m_CurRightTop + m_CurLeftBottom) / 2.0f;
        m_Camera.aspect = (m_CurRightTop.x - m_CurLeftBottom.x) / (m_CurRightTop.y - m_CurLeftBottom.y);
        m_Camera.orthographicSize = (m_CurRightTop.y - m_CurLeftBottom.y) / 2.0f;

        Rect r = new Rect();
        Vector2 t = m_MainCamera.WorldToViewportPoint(m_LeftBottom.position);
        r.x = Mathf.Max(t.x, 0.0f);
        r.y = Mathf.Max(t.y, 0.0f);
        r.width = (m_Camera.orthographicSize * m_Camera.aspect) / (m_MainCamera.orthographicSize * m_MainCamera.aspect);
        r.height = m_Camera.orthographicSize / m_MainCamera.orthographicSize;
        m_Camera.rect = r;
    }

    private void RepositionCameraCorners()
    {
        Vector3 lb = m_LeftBottom.position;
        Vector3 rt = m_RightTop.position;

        Vector3 rtCam = m_RightTop.position;
        rtCam.x = Mathf.Clamp(m_CameraWorldRect.x + m_CameraWorldRect.width, lb.x, rt.x);
        rtCam.y = Mathf.Clamp(m_CameraWorldRect.y + m_CameraWorldRect.height, lb.y, rt.y);
        m_CurRightTop = rtCam;

        Vector3 lbCam = m_LeftBottom.position;
        lbCam.x = Mathf.Clamp(m_CameraWorldRect.x, lb.x, rt.x);
        lbCam.y = Mathf.Clamp(m_CameraWorldRect.y, lb.y, rt.y);
        m_CurLeftBottom = lbCam;
    }

    private void CalculateMainCameraWorldRect()
    {
        float height = m_MainCamera.orthographicSize;
        float width = height * m_MainCamera.aspect;
        m_CameraWorldRect = new Rect(m_MainCamera.transform.position.x - width, m_MainCamera.transform.position.y - height, width * 2, height * 2);        
    }
}
