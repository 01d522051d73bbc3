/*
 * Each LateUpdate, turns this transform toward the direction from m_From to m_To by at most
 * m_AngleSpeed degrees per second and moves it onto one of the two points; SetTimePause freezes it
 * for that many seconds.
 */
using UnityEngine;

public class TwoTransformsRotator : MonoBehaviour
{
    [SerializeField]
    protected Transform m_From;
    [SerializeField]
    protected Transform m_To;
    [SerializeField]
    protected float m_AngleSpeed;
    [SerializeField]
    protected bool m_YFlip;
    [SerializeField]
    protected bool m_UseToPosition;
    protected float m_Time;

    void LateUpdate()
    {
        if (m_Time > 0)
        {
            m_Time -= Time.deltaTime;
            return;
        }
        
        Vector3 A = m_From.position;
        Vector3 B = m_To.position;

        float angle = transform.localEulerAngles.z;

        // Angle is the heading from +y toward +x, taken from 180: direction (1,0) gives 180 - 90 =
        // 90, or 270 when m_YFlip mirrors it.
        float add = 180 - Angle(B - A);
        if (m_YFlip)
        {
            add = 360 - add;
        }
       
        float res = Mathf.MoveTowardsAngle(angle, add, Time.deltaTime * m_AngleSpeed);

        transform.localEulerAngles = new Vector3(0, 0, res);

        if (m_UseToPosition)
        {
            transform.position = B;
        }
        else
        {
            transform.position = A;
        }
    }

    public static float Angle(Vector2 p_vector2)
    {
        if (p_vector2.x < 0)
        {
            return Mathf.Atan2(p_vector2.x, p_vector2.y) * Mathf.Rad2Deg;
        }
        else
        {
            return Mathf.Atan2(p_vector2.x, p_vector2.y) * Mathf.Rad2Deg;
        }
    }

    public void SetTimePause(float t)
    {
        m_Time = t;
    }
}
