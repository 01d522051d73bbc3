/*
 * Pulls m_Atom toward the point at fraction m_Proc along the line from A to B, where 0 is at A and
 * 1 is at B.
 */
using UnityEngine;
[ExecuteInEditMode]
public class VerletInBetweanTwoAtomsConstrain : VerletConstrain
{
    [SerializeField]
    public VerletAtom m_Atom;
    [SerializeField]
    public Transform m_TA;
    [SerializeField]
    public Transform m_TB;
    [SerializeField]
    public float m_Tensile = 1f;
    [SerializeField]
    public float m_Proc;

    protected VerletAtom m_A;
    protected VerletAtom m_B;
    public override void Awake()
    {
        m_A = m_TA.GetComponent<VerletAtom>();
        m_B = m_TB.GetComponent<VerletAtom>();
    }
    public override void PostLoad()
    {
        m_A = m_TA.GetComponent<VerletAtom>();
        m_B = m_TB.GetComponent<VerletAtom>();
    }
    public override void FixedProcess(float scale)
    {
        var pos = (m_B.Position - m_A.Position) * m_Proc + m_A.Position;
        var difv = m_Atom.Position - pos;
        var diff = difv.magnitude;
        if (diff > 0.001f)
        {
            // The move is half of m_Tensile times the gap. m_Atom steps toward the point, and A
            // and B both shift by the same vector toward m_Atom, so the three meet partway.
            difv *= 0.5f * diff * m_Tensile / diff;
            m_Atom.Position -= difv;
            m_A.Position += difv;
            m_B.Position += difv;
        }
    }
}
