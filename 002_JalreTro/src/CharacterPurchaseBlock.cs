/*
 * Keeps Inspector settings for a strip of characters still locked for purchase, a list of names
 * plus in/out width, scale and step, and reports the strip's width through GetWidth.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterPurchaseBlock : AdvancedMonoBehaviour
{
	[SerializeField] protected string[] m_LockedCharacters = default;
	[SerializeField] protected float m_InWidth;
	[SerializeField] protected float m_OutWidth;
	[SerializeField] protected float m_Scale;
	[SerializeField] protected float m_Step;

	protected List<GameObject> m_Objects = new List<GameObject>();
	protected GameObject m_Root;
	protected float m_Width;

	public override void Start ()
	{
	}

	public float GetWidth ()
	{
		return m_Width;
	}

	public void SetLocalPosition (Vector3 position)
	{
	}
}
