/*
 * Bobs m_Transform each frame, in edit mode too: x swings by 0.1 × m_Distance, and y by 0.5 ×
 * m_Distance at 1.2 times the rate. Each piece starts at a random phase, so pieces move out of
 * step. Childing copies the sprite onto a new child and makes that child the one that moves.
 */
using UnityEngine;
using Sirenix.OdinInspector;

[ExecuteInEditMode]
public class MapIce : MonoBehaviour
{
	[SerializeField] protected float m_Distance;
	[SerializeField] protected float m_Speed;
	[SerializeField] protected Transform m_Transform;
	protected float m_Time;

	private void Start()
	{
		m_Time = Random.Range(0f, 50f);
	}

	private void Update()
	{
		m_Time += Time.deltaTime * m_Speed;
		Vector3 pos = new Vector3(Mathf.Sin(m_Time) * m_Distance * 0.1f, Mathf.Sin(m_Time * 1.2f) * m_Distance * 0.5f, 0);
		if (m_Transform == null)
			return;
		m_Transform.localPosition = pos;
	}

	[Button("Childing")]
	protected void Childing()
	{
		GameObject gameObject = new GameObject();
		{
			gameObject.name = "Child";
			gameObject.transform.parent = transform;
			GameObjectHelper.Identity(gameObject.transform);
		}
		SpriteRenderer sr2 = gameObject.AddComponent<SpriteRenderer>();
		SpriteRenderer sr1 = GetComponent<SpriteRenderer>();
		sr2.sprite = sr1.sprite;

		m_Transform = gameObject.transform;
	}
}
