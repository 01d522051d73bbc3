/*
 * Level tap target that asks the map start component to open its project, floor and side. It also
 * refreshes its lock display, where the "O" child's sprite shows the open state and the "L"
 * grandchild's sprite shows the opposite.
 */
using ValraDex;
using UnityEngine;

public class MapLevelButton : MapClickCollider
{
	[SerializeField]
	protected int m_ProjectIndex;

	[SerializeField]
	protected int m_Floor;

	[SerializeField]
	protected float m_Side;

	[SerializeField]
	public string[] m_UnlockKeys;

	public string alvitroAreaID = "";

	protected override void Do()
	{
		Debug.Log("m_ProjectIndex:" + m_ProjectIndex + "m_Floor:" + m_Floor);
		MapStartComponent.Instance.OnLevel(m_ProjectIndex, m_Floor, m_Side);
	}

	public void DoOnPass()
	{
		Do();
	}

	public void RefreshLocks()
	{
		bool flag = m_UnlockKeys.Length == 0;
		flag |= AlvitroHelper.GetInnerIAPPremiumAccount(alvitroAreaID);
		Transform transform = base.transform.Find("O");
		// When there is no "O" child, the lock display is left untouched.
		if (transform != null)
		{
			transform.GetComponent<SpriteRenderer>().enabled = flag;
			transform.Find("L").GetComponent<SpriteRenderer>().enabled = !flag;
		}
	}
}
