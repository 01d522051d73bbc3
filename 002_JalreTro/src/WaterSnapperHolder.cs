/*
 * While at least one object is snapped, the snap points bob up and down on a sine wave around the
 * local positions they had at Init. Each point is phase-shifted so that neighbours move out of
 * step. A random start time keeps separate holders out of sync.
 */
using UnityEngine;

public class WaterSnapperHolder : SnapperHolderAnySnapper
{
    [SerializeField]
    protected float m_Distance;
    [SerializeField]
    protected float m_Speed;

    protected bool m_Snapped;

    protected float m_Time;

    protected Vector3[] m_Positions;

    protected override void Init()
    {
        base.Init();

        // Random start phase between 0 and 3 seconds, in 1 ms steps.
        m_Time = UnityEngine.Random.Range(0, 3000) / 1000.0f;

        m_Positions = new Vector3[m_SnapTransforms.Count];

        for(int i = 0; i< m_Positions.Length; ++i)
        {
            m_Positions[i] = m_SnapTransforms[i].localPosition;
        }
    }

    protected override void SnapSilent(Snapper snapper)
    {
        base.SnapSilent(snapper);

        m_Snapped = true;
    }

    public override void Release(Snapper snapper)
    {
        base.Release(snapper);
        // Bobbing continues while any other object is still snapped. When it stops, the points
        // stay at their last offsets.
        m_Snapped = GetAnySnappedSnapper() != null;
    }

    protected void Update()
    {
        if (m_Snapped)
        {
            m_Time += Time.deltaTime;

            for (int i = 0; i < m_SnapTransforms.Count; ++i)
            {
                var pos = m_Positions[i];

                // Example: m_Distance 0.1, m_Speed 2, point 1 at m_Time 0 gives 0.1·sin(5) ≈
                // -0.096 below rest.
                pos.y += m_Distance * Mathf.Sin(m_Speed * (m_Time + i * 2.5f));

                m_SnapTransforms[i].localPosition = pos;
            }
        }
    }

    public override void ResetState()
    {
        base.ResetState();
        m_Snapped = false;
    }
}
