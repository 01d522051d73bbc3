/*
 * Keeps two atoms at their rest length, measured as their world distance in Awake and again in
 * PostLoad.
 */
using UnityEngine;
[ExecuteInEditMode]
public class VerletDistanceConstrain : VerletConstrain
{
    [SerializeField]
    public Transform m_TA;
    [SerializeField]
    public Transform m_TB;
    [SerializeField]
    public float m_Tensile = 1f;
    [SerializeField]
    public float m_DistanceMul = 1f;
    [SerializeField]
    public bool m_AcceptControllable;

    protected VerletAtom m_A;
    protected VerletAtom m_B;
    public float m_Distance;
    public override void Awake()
    {
        m_A = m_TA.GetComponent<VerletAtom>();
        m_B = m_TB.GetComponent<VerletAtom>();
        m_Distance = Vector2.Distance(m_A.transform.position, m_B.transform.position);
    }
    public override void PostLoad()
    {
        m_A = m_TA.GetComponent<VerletAtom>();
        m_B = m_TB.GetComponent<VerletAtom>();
        m_Distance = Vector2.Distance(m_A.transform.position, m_B.transform.position);
    }
    public override void FixedProcess(float scale)
    {
        var dif = m_A.Position - m_B.Position;
        float difMag = dif.magnitude;
        if (difMag < 0.00001f)
        {
            difMag = 0.00001f;
        }
        // The target length is the rest length times scale and m_DistanceMul, and errors within
        // 0.001 are ignored. For example, with rest 1, distance 1.2, m_Tensile 0.9 and A Stable, B
        // moves 0.18 toward A, leaving 1.02.
        float diff = difMag - m_Distance * scale * m_DistanceMul;
        if (diff > 0.001f || diff < -0.001f)
        {
            dif *= diff * m_Tensile / difMag;
            // Stable atoms stay fixed unless m_AcceptControllable is set and they are
            // Controllable.
            if (!m_A.Stable ||  m_AcceptControllable && m_A.Controllable)
            {
                m_A.Position -= dif;
            }
            if (!m_B.Stable || m_AcceptControllable && m_B.Controllable)
            {
                m_B.Position += dif;
            }
        }
    }
}
