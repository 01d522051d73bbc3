/*
 * Relays Unity's Update, LateUpdate and FixedUpdate calls to delegates given through Set. Any null
 * delegate is skipped, so Set(null, null, null) silences the component while it waits to be
 * destroyed.
 */
using UnityEngine;

public class PlacementUpdate : MonoBehaviour
{
	protected NoArgumentDelegate m_FU;
	protected NoArgumentDelegate m_U;
	protected NoArgumentDelegate m_LU;

	public void Set(NoArgumentDelegate fu, NoArgumentDelegate u, NoArgumentDelegate lu)
	{
		m_FU = fu;
		m_U = u;
		m_LU = lu;
	}

	protected void Update()
	{
		if (m_U != null)
		{
			m_U();
		}
	}

	protected void LateUpdate()
	{
		if (m_LU != null)
		{
			m_LU();
		}
	}

	protected void FixedUpdate()
	{
		if (m_FU != null)
		{
			m_FU();
		}
	}
}
