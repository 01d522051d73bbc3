/*
 * Moves one decorative bird around where it was spawned. Init randomizes sprite speed, scale,
 * three Hermite noise sources and a start heading. FixedUpdate then travels in short linear
 * portions toward targets sampled from that noise. After each step it shows one of eight
 * directional child sprites and tilts the bird to match its heading.
 */
using UnityEngine;

public class BirdEntity : AdvancedMonoBehaviour
{
    [SerializeField]
    protected Transform[] m_Transforms;

	protected Vector3 m_CenterPosition;

    protected float m_PositionScale = 1f;

    protected int m_FolderIndex = 0;

    private int m_PortionTime;
    private Vector3 m_PortionDirection;

    private int m_AngleTime;
    private float m_AngleAdd;

	private float m_Angle;

    private Vector3 m_LastPosition;

    private float m_FolderAngle;

    private RandomHermite m_DistanceHermite;
    private RandomHermite m_HeightHermite;
    private RandomHermite m_AngleHermite;

    


	public void Init()
	{
        // The animation speed is drawn from 3 to 5, and the same value is given to every
        // directional sprite.
        float s = Random.Range(BirdsSpotConstant.Speed, 5f);

        foreach (Transform t in m_Transforms)
        {
            t.GetComponent<BirdSpriteContainer>().SetSpeed(s);
        }

        transform.localScale = Random.Range(0.05f, 0.15f) * Vector3.one;

        m_DistanceHermite = new RandomHermite(20f, 50f);
        m_HeightHermite   = new RandomHermite(50f, 100f);
        m_AngleHermite    = new RandomHermite(100f, 200f);

        m_CenterPosition = transform.position;
		m_Angle = Random.Range(0f, 360f);
        SetFolder(0);
	}

    protected void FixedUpdate()
    {
        --m_AngleTime;
        if (m_AngleTime < 0)
        {
            m_AngleAdd = 10f * Random.Range(0f,1f) + 10f;
            m_AngleTime = Random.Range(0, 10);
        }

        --m_PortionTime;
        if (m_PortionTime < 0)
        {
            CalcPortion( Vector3.up);
        }

        Vector3 f = m_LastPosition + m_PortionDirection;
        CalcDirection(m_LastPosition, f);
        transform.localPosition = f;
        m_LastPosition = f;
    }

    protected void CalcPortion(Vector3 originDirection)
    {
        // A portion lasts 4 to 8 fixed steps, since the integer Range excludes 9. The noise clocks
        // advance by 3 per step. The step vector is chosen so the bird reaches the target exactly
        // when the portion ends.
        m_PortionTime = Random.Range(4, 9);
        float t = 3f * m_PortionTime;

        m_AngleHermite.AddTime(t);
        m_DistanceHermite.AddTime(t);
        m_HeightHermite.AddTime(t);

        Vector3 t1 = GetPosition(originDirection) * m_PositionScale;
        m_PortionDirection = (t1 - m_LastPosition) / m_PortionTime;
    }

    public Vector3 GetPosition(Vector3 originDirection)
    {
        // Xy:
        float angleRD = Mathf.Clamp(m_AngleHermite.GetPosition() - 0.5f, -0.1f, 0.1f);
        // angleRD is capped to ±0.1, so the heading drifts at most about 1.07 degrees per portion
        // (30.5 × 0.1 × 0.35).
        m_Angle = m_Angle + 30.5f * angleRD * BirdsSpotConstant.Speed2;
        m_Angle %= 360f;

        float distanceRD = m_DistanceHermite.GetPosition();
        // The horizontal offset starts perpendicular to originDirection and is rotated by the
        // heading. For noise from 0 to 1 its radius spans 0.2 to 0.65, and its second component is
        // squashed to 20% along z.
        Vector2 xyRand = Geometry.Rotate(new Vector2(-originDirection.y, originDirection.x), m_Angle) * (0.45f * distanceRD + 0.2f);
        Vector3 xyPosition = new Vector3(xyRand.x, 0f, xyRand.y * 0.2f);


        float heightRD = m_HeightHermite.GetPosition();
        Vector3 heightPosition = originDirection * (1.125f * heightRD + 0.175f);


        Vector3 t = heightPosition + xyPosition;
        return t;
    }

    private void CalcDirection(Vector3 prev, Vector3 cur)
    {
        Vector3 direction =  cur - prev;
        // Adding 22.5 centers each 45 degree sector on its direction. A heading of 80 gives 102.5,
        // sector f = 2, tilt add = 90 − 102.5 = −12.5, and shown folder (2 + 10) % 8 = 4. Adding
        // 10 also keeps a negative sector remainder inside 0..7.
        float angle = Geometry.Angle(direction) + 22.5f;

        // The shown direction turns by at most m_AngleAdd degrees per fixed step.
        m_FolderAngle = Mathf.MoveTowardsAngle(m_FolderAngle, angle, m_AngleAdd);
        int f = (int)(m_FolderAngle / 45f);
        float add = f * 45f - m_FolderAngle;

        int folder = f % 8;
        folder = (folder + 10) % 8; // Switching folders order
        SetFolder(folder);

        transform.eulerAngles = new Vector3(0f, 0f, add);
    }


    protected void SetFolder(int f)
    {
        for (int i = 0; i < m_Transforms.Length; ++i)
            m_Transforms[i].gameObject.SetActive(i == f);
        m_FolderIndex = f;
    }
}
