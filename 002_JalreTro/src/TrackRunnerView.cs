/*
 * Shows only the child view at the given index. An out-of-range index hides them all.
 */
using UnityEngine;

public class TrackRunnerView : AdvancedMonoBehaviour
{
	[SerializeField] protected GameObject[] m_Views;

	public void SetView(int index)
	{
		for(int i = 0; i < m_Views.Length; i++)
		{
			m_Views [i].SetActive (i == index);
		}
	}
}
