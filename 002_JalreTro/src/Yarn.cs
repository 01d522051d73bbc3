/*
 * A yarn holds a dress prefab and a color for other code to read. It can show or hide its stick,
 * and reset always shows the stick again.
 */
using UnityEngine;

public class Yarn : InteractableObject
{
	[SerializeField]
	protected Transform m_ColorTransform;
	[SerializeField]
	protected Transform m_StickTransform;
	[SerializeField]
	protected GameObject m_DressToCreate;
	[SerializeField]
	protected Color m_Color;

	public void ShowStick(bool value)
	{
		m_StickTransform.gameObject.SetActive(value);
	}

	public GameObject GetDress()
	{
		return m_DressToCreate;
	}

	public Color GetColor()
	{
		return m_Color;
	}

	public override void ResetState()
	{
		base.ResetState();

		ShowStick(true);
	}
}
