/*
 * After each frame's updates, puts a float at point A, keeps its original local depth and turns it
 * to face point B.
 */
using UnityEngine;

public class FishingFloater : MonoBehaviour
{
    [SerializeField]
    protected Transform m_A;
    [SerializeField]
    protected Transform m_B;

    protected Vector3 m_InitialPosition;

    protected void Awake()
    {
        m_InitialPosition = transform.localPosition;
    }

	protected void LateUpdate ()
    {
        Vector3 posA = m_A.position;
        Vector3 posB = m_B.position;

        Vector2 Dir = posB - posA;

        // E.g. with B straight above A this gives -90, so the float turns to 90 degrees.
        float zRot = Vector2.SignedAngle(Dir, new Vector2(1.0f, 0.0f));


        transform.position = posA;
        transform.localPosition = transform.localPosition.SetZ(m_InitialPosition.z);
        transform.eulerAngles = new Vector3(0.0f, 0.0f, -zRot);
    }
}
