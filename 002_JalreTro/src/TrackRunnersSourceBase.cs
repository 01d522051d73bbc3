/*
 * Turns the child transforms of m_Track into a polyline path and spawns runners on it. Awake
 * samples the world positions, the per-point orientation and y scale, and the segment lengths.
 * Runners then ask for a position by distance travelled, and the source also supplies their speed,
 * delay and directing flag.
 */
using UnityEngine;

public class TrackRunnersSourceBase : MonoBehaviour 
{
	[SerializeField] protected Transform m_Track;

	[SerializeField] protected bool m_WorldPositioning;
	[SerializeField] protected float m_Speed;
	[SerializeField] protected float m_Delay = 0.0f;
	[SerializeField] protected bool m_Directing;

	protected float m_Length = 0.0f;

	protected Vector3[] m_Positions;
	protected int[] m_Orentation;
	protected float[] m_Lengths;
	protected float[] m_ScaleY;

	protected void Awake()
	{
		Transform[] transforms = GameObjectHelper.GetChildTransforms (m_Track);

		m_Positions = new Vector3[transforms.Length];
		for(int i = 0; i < transforms.Length; i++)
		{
			m_Positions [i] = transforms [i].position;
		}

		m_Orentation = new int[transforms.Length];
		for(int i = 0; i < transforms.Length; i++)
		{
			// A point whose name contains "0" selects view 0, and any other name selects view 1.
			m_Orentation [i] = transforms [i].name.Contains ("0") ? 0 : 1;
		}

		m_Length = 0;
		// The path needs at least two points, and segment lengths use only x and y.
		m_Lengths = new float[m_Positions.Length - 1];
		for(int i = 0; i < m_Positions.Length - 1; i++)
		{
			float l = Vector2.Distance (m_Positions [i],m_Positions [i + 1]);
			m_Length += l;
			m_Lengths [i] = l;
		}

		m_ScaleY = new float[transforms.Length];
		for(int i = 0; i < transforms.Length; i++)
		{
			m_ScaleY [i] = transforms [i].localScale.y;
		}
	}

	public float GetLength()
	{
		return m_Length;
	}

	public float GetSpeed()
	{
		return m_Speed;
	}

	public Vector3 GetPositionAndOrentation(float p, out int orent, out Vector2 direction, out float scaleY)
	{
		// For example, points (0,0), (3,0) and (3,4) give lengths 3 and 4. A p of 5 falls in
		// segment 1 with a = 0.5, returning (3,2) with point 1's orientation and y scale.
		p = Mathf.Clamp (p, 0.0f, m_Length);
		float l = 0.0f;
		for(int i = 0; i < m_Lengths.Length; i++)
		{
			float l0 = l;
			l += m_Lengths [i];
			if(p < l)
			{
				float a = (p - l0) / (l - l0);
				orent = m_Orentation [i];
				direction = m_Positions [i + 1] - m_Positions [i];
				scaleY = m_ScaleY [i];
				return (1.0f - a) * m_Positions [i] + a * m_Positions [i + 1];
			}
		}
		// This is reached only at the end of the track. It returns the last point and the
		// direction of the last segment.
		orent = m_Orentation [m_Orentation.Length - 1];
		direction = (m_Positions [m_Positions.Length - 1] - m_Positions [m_Positions.Length - 2]);
		scaleY = m_ScaleY [m_Orentation.Length - 1];
		return m_Positions [m_Positions.Length - 1];
	}

	public virtual void StartRunner(GameObject prefab, float delay, TrackRunners r, SoundType sound)
	{
		GameObject g = Instantiate (prefab);
		// The runner starts invisible, and its own runner code sets its scale each frame.
		g.transform.localScale = new Vector3 (0, 0, 0);

		if(m_WorldPositioning)
		{
			g.AddComponent<DynamicPosition> ().Start ();
		}

		g.GetComponent<TrackRunner>().Init(r,this, m_Delay + delay, Random.Range (0.85f, 1.15f), m_Directing,sound);
		g.transform.parent = transform;
	}

	protected void OnDrawGizmos()
	{
		Transform[] transforms = GameObjectHelper.GetChildTransforms (m_Track);

		Gizmos.color = Color.green;
		for(int i = 0; i < transforms.Length - 1; i++)
		{
			Gizmos.DrawLine (transforms[i].position, transforms[i+1].position);
		}
	}
}
