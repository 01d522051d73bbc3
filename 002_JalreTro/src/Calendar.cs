/*
 * Gift calendar dialog whose window slides between a hidden and a visible position. Refresh marks
 * a box as unpacked when its mark name matches a dynamic object in any stored save. It then tells
 * each CalendarItem whether its day has come, whether it is unpacked and whether it is today, and
 * restarts the box animations.
 */
using System.Collections.Generic;
using UnityEngine;

public class Calendar : GuiDialogBase
{
	[SerializeField]
	protected Transform m_WindowTransform;
	[SerializeField]
	protected Vector3 m_HiddenPos;
	[SerializeField]
	protected Vector3 m_VisiblePos;

	protected bool m_Open;

	protected void Awake()
	{
		Refresh();
		m_WindowTransform.localPosition = m_HiddenPos;
	}

	public void Refresh()
	{
		var unpacked = new Dictionary<string, CalendarEntityClass>();
		this.RunChilds<CalendarItem>(e => { unpacked[e.GetMarkName()] = new CalendarEntityClass(); });

		var l = new List<string>();
		l.Add(RegistryManager.Instance.Registry().Load("ProjectShare"));
		l.Add(RegistryManager.Instance.Registry().Load("PandoraShare"));
		foreach (var worldName in App.Instance.AllWorldNames)
		{
			l.Add(RegistryManager.Instance.Registry().Load("Save_" + worldName));
		}

		foreach (var json in l)
		{
			SafeRun(() =>
			{
				var saveData = JsonUtility.FromJson<SaveData>(json);
				foreach (var saveDataObj in saveData.DynamicObjects)
				{
					// TruncateId turns each saved id into the name that is compared against the
					// boxes' mark names.
					var objectName = RegistratorNamesAndIds.TruncateId(saveDataObj.Id);
					foreach (var key in unpacked.Keys)
					{
						if (objectName == key)
						{
							unpacked[key].m_Unpacked = true;
						}
					}
				}
			});
		}

		var dateInt = AdvancedTime.Instance.GetTimeInt();

		// A box is available on its day and every day after. With today at 12, the day-12 box is
		// available and current, and the day-13 box stays locked. Each box's mark name hash seeds
		// its look.
		this.RunChilds<CalendarItem>(e => e.SetParameters(e.GetMarkName().GetHashCode(),e.GetTimeInt() <= dateInt, unpacked[e.GetMarkName()].m_Unpacked, dateInt == e.GetTimeInt()));
		this.Run<CalendarItemAnimationHandler>(e=>e.Init());
	}

	public void OnButton()
	{
		SetDialogOpen(true);
	}

	public void OnBack()
	{
		SetDialogOpen(false);
	}

	public void SetDialogOpen(bool open)
	{
		// Repeated calls with the same state are ignored, so the GUI visibility change is never
		// applied twice.
		if (m_Open != open)
		{
			m_Open = open;
			m_WindowTransform.localPosition = open ? m_VisiblePos : m_HiddenPos;
			if (open)
			{
				Refresh();
			}
			StateManager.Instance.GetState().SetGuiElementsVisible(!open, "Calendar");
		}
	}

	public override bool IsDialogOpened()
	{
		return m_Open;
	}
	public override void CloseDialog()
	{
		SetDialogOpen(false);
	}
}
