/*
 * Each LateUpdate, places this transform on m_To and turns its z rotation toward the direction
 * from the line's pre-end point to m_To, by at most m_AngleSpeed degrees per second.
 */
using UnityEngine;

public class LineEndRotator : MonoBehaviour
{
    [SerializeField]
    protected Transform m_To;
    [SerializeField]
    protected float m_AngleSpeed;
    [SerializeField]
    protected LineOnTransforms m_Line;

    void LateUpdate()
    {
        Vector3 a = m_Line.GetPreEndPosition();
        Vector3 b = m_To.position;

        float angle = transform.localEulerAngles.z;
        // Angle measures from +y toward +x, so it is negated into a z rotation; direction (1,0)
        // gives 90, making the target -90.
        float add = -Angle(b - a);
        float res = Mathf.MoveTowardsAngle(angle, add, Time.deltaTime * m_AngleSpeed);
        transform.localEulerAngles = new Vector3(0, 0, res);
        transform.position = b;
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
}
