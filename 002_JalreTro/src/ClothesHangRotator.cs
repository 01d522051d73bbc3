/*
 * Tilts each hanger around z in proportion to its horizontal offset from the center and to an
 * eased movement amount, so hangers on opposite sides lean opposite ways.
 */
using UnityEngine;

public class ClothesHangRotator : BabyBedToys
{
	[SerializeField]
	protected Transform[] m_Transforms;

	[SerializeField]
	protected Transform m_Center;

	protected float m_NormDif;

	protected override void UpdateMade(float dif)
    {
        base.UpdateMade(dif);

        m_NormDif = Mathf.MoveTowards(m_NormDif, dif, Time.deltaTime * 5f);

        foreach (Transform t in m_Transforms)
        {
            Vector3 pos = t.position;
            Vector3 center = m_Center.position;

            float x = pos.x - center.x;

            // Example: an eased value of 0.5 and an offset of 3 give 2 × 0.5 × 3 = 3 degrees.
            t.localEulerAngles = new Vector3(0f, 0f, 2f * Mathf.Abs(m_NormDif) * x);
        }
    }
}
