/*
 * Shows a lock's remaining time as "mm:ss" on a TextMesh and reports to GuiElementsManager whether
 * the time is running. SetTime updates the text only when the rounded second changes.
 */
using UnityEngine;

public class LockTime : AdvancedMonoBehaviour
{
	[SerializeField]
	protected TextMesh m_TextMesh;
	[SerializeField]
	protected Transform m_Block;

	protected bool m_Enabled;
	protected int m_LastSeconds;

	public override void Start()
	{
		Enable(false);
	}

	public virtual void SetTime(float time)
	{
		// Any positive time counts as running, and the status is pushed only on a change.
		bool enabled = (time > 0);
		if (m_Enabled != enabled)
		{
			Enable(enabled);
			m_Enabled = enabled;
		}

		if (time < 0)
		{
			time = 0;
		}

		// Adding 0.75 rounds up most fractions. For example, 59.3 becomes 60 and shows "01:00",
		// 0.3 shows "00:01", and 0.2 shows "00:00".
		int secs = (int)(time + 0.75f);
		if (secs != m_LastSeconds)
		{
			m_LastSeconds = secs;
			int min = secs / 60;
			secs %= 60;
			m_TextMesh.text = min.ToString("00") + ":" + secs.ToString("00");
		}
	}

	public void Enable(bool e)
	{
		// The element status sent is the inverse of e.
		GuiElementsManager.Instance.SetElementStatus("LockTime", "LockTime", !e);
	}

	protected void OnDestroy()
	{
		if (GuiElementsManager.Instance != null)
		{
			GuiElementsManager.Instance.SetElementStatus("LockTime", "LockTime", false);
		}
	}
}
