/*
 * Picks the seasonal calendar whose date range contains today's value from a bundled JSON resource
 * and shows its prefab as a GUI element, with one loader reachable through a static Instance.
 * LoadCalendar builds it at most once while it exists. DestroyCalendar removes it by the same GUI
 * key, so a later LoadCalendar can build it again. IsOpened reports the dialog state of the
 * created calendar.
 */
using UnityEngine;

using Sirenix.OdinInspector;


public class CalendarLoader : AdvancedMonoBehaviour
{
    public static CalendarLoader Instance;
    [SerializeField] protected CalendarData m_Data;
    protected CalendarEntity m_CalendarEntity;
    protected GameObject m_Calendar;

    protected void Awake() { this.InstanceStart(ref Instance); }

    public void LoadCalendar()
    {
		if(m_Calendar == null || !GuiPrefabsManager.Instance.Contains("CalendarResult"))
        {
            int time = AdvancedTime.Instance.GetTimeInt();
            AdditionalsByDateData data = JsonUtility.FromJson<AdditionalsByDateData>(Resources.Load<TextAsset>("Save/Additionals/AdditionalsByDate").text);

            foreach (var d in data.Calendars)
            {
                // Ranges are inclusive at both ends, and later entries overwrite earlier ones, so
                // when ranges overlap the last matching entry in the file wins.
                if(d.From <= time && d.To >= time) m_CalendarEntity = d;
            }

            // When no range matches, m_Calendar stays null and the next LoadCalendar call parses
            // the resource again.
            if(m_CalendarEntity != null)
            {
                m_Calendar = GuiPrefabsManager.Instance.Set("CalendarResult", m_CalendarEntity.Prefab, "Calendar");
                StaticRunChilds<Calendar>(m_Calendar.transform, (c) => c.SetDialogOpen(false));
            }
                
        }
    }

    protected void OnDestroy()
    {
		this.InstanceStop(ref Instance);
        DestroyCalendar();
        m_Data = null;
    }

	public CalendarData GetCalendarData()     { return m_Data;                       }

    public void DestroyCalendar()
    {
		if(m_Calendar != null)
        {
            SafeRun(() => GuiPrefabsManager.Instance.UnSet("CalendarResult"));
            m_Calendar = null;
            m_CalendarEntity = null;
        }
    }

    public bool IsOpened()
    {
        if(m_Calendar != null)
        {
            bool opened = false;
            StaticRunChilds<Calendar>(m_Calendar.transform, (c) =>
            {
				opened = c.IsDialogOpened();
            });
			return opened;
        }
		return false;
    }




}
