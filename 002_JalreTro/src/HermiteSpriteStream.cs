/*
 * Spawns sprite entities at random fixed-step intervals along a Hermite path. The entities sample
 * positions through GetPosition. When an entity arrives, EntityReached passes this stream's fire
 * index and a value to the fires on the snapped character. Stop halts all entities and schedules
 * the hint to stop after 3.5 seconds. SetPositions must be called before GetPosition.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HermiteSpriteStream : AdvancedMonoBehaviour
{
	[SerializeField]
	protected GameObject[] m_ObjectsSources;

	[SerializeField]
	protected int m_MinFixedFrames = 5;

	[SerializeField]
	protected int m_MaxFixedFrames = 20;

	protected List<GameObject> m_Objects = new List<GameObject>();

	[SerializeField]
	protected SnapperHolder m_Holder;

	[SerializeField]
	protected int m_FireIndex;

	protected bool m_HintEnabled;

	protected Vector3[] m_Positions;

	protected Vector3 m_OutPosition;

	protected float m_Length;

	protected bool m_Enabled;

	protected int m_Frames;

	/// <summary>
	/// The caller's array is stored and edited in place. Every z is set to the first point's z
	/// minus twice the fire index, layering streams by index. Length sums 2D distances only between
	/// points 1 and Length-2, so the end points act as Hermite controls: with 5 points it covers
	/// segments 1→2 and 2→3.
	/// </summary>
	public void SetPositions(Vector3[] positions, Vector3 outPosition)
	{
		m_OutPosition = outPosition;
		m_Positions = positions;
		float z = m_Positions[0].z;
		for (int i = 0; i < m_Positions.Length; i++)
		{
			m_Positions[i].z = z - (float)(m_FireIndex * 2);
		}
		m_Length = 0f;
		for (int j = 1; j < m_Positions.Length - 2; j++)
		{
			m_Length += Vector2.Distance(m_Positions[j], m_Positions[j + 1]);
		}
	}

	public int GetFireIndex()
	{
		return m_FireIndex;
	}

	/// <summary>
	/// Setting frames to 1 makes the first entity spawn on the next fixed step.
	/// </summary>
	public void SetEnabled(bool e)
	{
		m_HintEnabled = (m_Enabled = e);
		if (e)
		{
			m_Frames = 1;
		}
	}

	/// <summary>
	/// Maps f in 0..1 along the measured length. Each segment's share is subtracted until f drops
	/// to 0 or below, and 1 + f is then the position within that segment. Example: segments of
	/// length 3 and 1, f 0.5 gives 0.5 - 0.75 = -0.25, so 0.75 of the way along the first segment.
	/// Any f past the end returns the second-to-last point.
	/// </summary>
	public Vector3 GetPosition(float f)
	{
		for (int i = 1; i < m_Positions.Length - 2; i++)
		{
			f -= Vector2.Distance(m_Positions[i], m_Positions[i + 1]) / m_Length;
			if (f <= 0f)
			{
				f = Mathf.Clamp(f, -1f, 0f);
				return Geometry.Hermite3D(m_Positions, i - 1, 1f + f, 0f, 0f);
			}
		}
		return m_Positions[m_Positions.Length - 2];
	}

	public Vector3 GetOutPosition()
	{
		return m_OutPosition;
	}

	public void CreateStreamEntity()
	{
		// Picks a random source prefab and parents the new entity under this stream.
		GameObject gameObject = Object.Instantiate(m_ObjectsSources[Random.Range(0, 100000) % m_ObjectsSources.Length]);
		gameObject.transform.parent = base.transform;
		gameObject.GetComponent<HermiteSpriteStreamEntity>().Init(this);
	}

	protected void FixedUpdate()
	{
		if (m_Enabled)
		{
			m_Frames--;
			if (m_Frames <= 0)
			{
				CreateStreamEntity();
				RandomizeFrames();
			}
		}
	}

	protected void RandomizeFrames()
	{
		// The integer Random.Range excludes its maximum, so the defaults give 5 to 19 frames.
		m_Frames = Random.Range(m_MinFixedFrames, m_MaxFixedFrames);
	}

	/// <summary>
	/// Forwards the arrival value to every fire on the snapped character; with nothing snapped it
	/// does nothing.
	/// </summary>
	public void EntityReached(float value)
	{
		Snapper anySnappedSnapper = m_Holder.GetAnySnappedSnapper();
		if (anySnappedSnapper != null)
		{
			anySnappedSnapper.RunChilds(delegate(ColorDragonFire f)
			{
				f.SetFireIndex(m_FireIndex, false, value);
			});
		}
	}

	/// <summary>
	/// Clears the hint flag and restarts the delayed hint stop, replacing any pending one.
	/// </summary>
	public void Stop()
	{
		RunChilds(delegate(HermiteSpriteStreamEntity e)
		{
			e.Stop();
		});
		m_HintEnabled = false;
		StopAllCoroutines();
		StartCoroutine(HandleHint_Method());
	}

	/// <summary>
	/// After 3.5 seconds, stops the hint on whatever is snapped at that moment.
	/// </summary>
	protected IEnumerator HandleHint_Method()
	{
		yield return new WaitForSeconds(3.5f);
		Snapper anySnappedSnapper = m_Holder.GetAnySnappedSnapper();
		if (anySnappedSnapper != null)
		{
			anySnappedSnapper.GetParentObject().Run(delegate(ColorDragonHint h)
			{
				h.StopHint();
			});
		}
	}

	/// <summary>
	/// Coroutines stop when the object is disabled. On enabling, the delayed hint stop is restarted
	/// unless the stream is currently enabled.
	/// </summary>
	protected void OnEnable()
	{
		StopAllCoroutines();
		if (!m_HintEnabled)
		{
			StartCoroutine(HandleHint_Method());
		}
	}
}
