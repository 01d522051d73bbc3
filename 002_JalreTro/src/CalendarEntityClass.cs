/// <summary>
/// Per-box flag that Calendar.Refresh sets when a save shows the box unpacked.
/// </summary>
public class CalendarEntityClass
{
	public bool m_Unpacked;
}
