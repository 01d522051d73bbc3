/*
 * Keeps one registered instance and shows either the home sprite or the back sprite, never both,
 * starting on home.
 */
using UnityEngine;

public class MapBack : AdvancedMonoBehaviour
{
	public static MapBack Instance;

	[SerializeField]
	protected SpriteRenderer m_Home;

	[SerializeField]
	protected SpriteRenderer m_Back;

	protected void Awake()
	{
		this.InstanceStart(ref Instance);
		SetHome(e: true);
	}

	protected void OnDestroy()
	{
		this.InstanceStop(ref Instance);
	}

	public void SetHome(bool e)
	{
		m_Home.enabled = e;
		m_Back.enabled = !e;
	}
}
