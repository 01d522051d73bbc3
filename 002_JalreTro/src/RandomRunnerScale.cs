/*
 * Gives the object a uniform random scale between m_SizeRange.x and m_SizeRange.y when it starts.
 */
using UnityEngine;

public class RandomRunnerScale : AdvancedMonoBehaviour
{
	[SerializeField] protected Vector2 m_SizeRange;

	public override void Start ()
	{
		base.Start ();
		float f = Random.Range (m_SizeRange.x, m_SizeRange.y);
		transform.localScale = new Vector3 (f, f, f);
	}
}
