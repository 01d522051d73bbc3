/*
 * Each frame maps a world box, given by two corner transforms, onto the main camera's viewport and
 * makes a secondary camera draw into that area. Where the box runs past a screen edge, the
 * viewport is cut at the screen and the camera's size and aspect shrink by the visible fraction,
 * while the camera is moved from its start position in proportion to the hidden fraction.
 */
using UnityEngine;

public class CameraSetViewport : MonoBehaviour
{
    [SerializeField] protected float m_Mul;
    [SerializeField] protected float m_Size;
    [SerializeField] protected float m_Aspect;
    [SerializeField] protected Transform m_LeftBottom;
    [SerializeField] protected Transform m_RightTop;
    [SerializeField] protected Camera m_Camera;

    Camera m_MainCamera;
    Vector3 m_InitialPosition;

    void Awake()
    {
        m_MainCamera = Camera.main;

        m_InitialPosition = transform.position;
    }

    void LateUpdate()
    {
        Rect r = new Rect();

        Vector2 v_LB = m_MainCamera.WorldToViewportPoint(m_LeftBottom.position);
        Vector2 v_RT = m_MainCamera.WorldToViewportPoint(m_RightTop.position); 

        r.x = Mathf.Max(v_LB.x, 0.0f);
        r.y = Mathf.Max(v_LB.y, 0.0f);
       
        float uvWidth = v_RT.x - v_LB.x;
        r.width = uvWidth;
      
        float uvHeight = v_RT.y - v_LB.y;
        r.height = uvHeight;

        float uvInitiantWidth = 1.0f;
        if (v_LB.x < 0.0f) 
        {
            // Example: a box starting at viewport x -0.2 and 0.5 wide gives a visible fraction of
            // 0.6 and width 0.3; starting at 0.7 it gives -0.6 and 0.3, the sign telling which
            // side was cut and so which way the offset goes.
            uvInitiantWidth = 1.0f + (v_LB.x / uvWidth);
            r.width = uvWidth + v_LB.x;
        }
        if (v_LB.x + uvWidth > 1.0f)
        {
            uvInitiantWidth = -(1.0f - v_LB.x) / uvWidth;
            r.width = 1.0f - v_LB.x;
        }

        float uvInitiantHeight = 1.0f;
        if (v_LB.y < 0.0f) 
        {
            uvInitiantHeight = 1.0f + (v_LB.y / uvHeight);
            r.height = uvHeight + v_LB.y;
        }
        if (v_LB.y + uvHeight > 1.0f) 
        {
            uvInitiantHeight = -(1.0f - v_LB.y) / uvHeight;
            r.height = 1.0f - v_LB.y;
        }

        m_Camera.aspect = m_Aspect * Mathf.Abs(uvInitiantWidth) / Mathf.Abs(uvInitiantHeight);
        m_Camera.orthographicSize = m_Size * Mathf.Abs(uvInitiantHeight);

        float offsetX = (1.0f - Mathf.Abs(uvInitiantWidth)) * m_Aspect * Mathf.Sign(uvInitiantWidth) * m_Mul; 
        float offsetY = (1.0f - Mathf.Abs(uvInitiantHeight)) * Mathf.Sign(uvInitiantHeight) * m_Mul; 
        transform.position = m_InitialPosition + new Vector3(offsetX, offsetY, 0.0f);
        
        m_Camera.rect = r;
    }
}
