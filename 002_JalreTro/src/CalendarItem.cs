/*
 * One day's gift box in the calendar. SetParameters picks sprites and colors from CalendarData by
 * rehashing a seed between picks. It then shows the opened or animated state, overlays days that
 * have not come yet and colors today's number. OnClick closes dialogs and fades into gameplay at
 * the box's project, floor and side.
 */
using UnityEngine;
using UnityEngine.UI;

public class CalendarItem : AdvancedMonoBehaviour
{
	[SerializeField]
    protected string m_MarkName;	
	[SerializeField]
    protected Transform m_AnimationTransform;
	[SerializeField]
    protected Transform m_UnpackedTransform;
	[SerializeField]
	protected Transform m_Down;
	[SerializeField]
	protected Transform m_TopOverdraw;
    [SerializeField]
    protected int m_Day;
	[SerializeField]
    protected Color m_UnpackedColor;
	[SerializeField]
	protected Color m_Color;
	[SerializeField]
	protected Transform m_Gui;
	[SerializeField]
    protected string m_Project;
    [SerializeField]
    protected int m_Floor;
    [SerializeField]
    protected float m_Side;
	[SerializeField]
	protected TextMesh m_DayText;
	[SerializeField]
	protected Color m_NormalDayColor;
	[SerializeField]
	protected Color m_CurrientDayColor;

    public string GetMarkName()
    {
        return m_MarkName;
    }

    public int GetTimeInt()
    {
        return m_Day;
    }

	public void SetParameters(int randomIndex, bool available, bool unpacked, bool thisDay)
	{
		if (CalendarLoader.Instance == null)
		{
			return;
		}
		var data = CalendarLoader.Instance.GetCalendarData();
		if (data == null)
		{
			return;
		}
		// Mathf.Abs keeps the index non-negative for negative hashes. A seed of -7 with 5 patterns
		// picks index 2.
		var boxPatern = data.m_BoxPatern[Mathf.Abs(randomIndex) % data.m_BoxPatern.Length];
		randomIndex = Rehash(randomIndex);

		var coverPatern = data.m_CoverPaterns[Mathf.Abs(randomIndex) % data.m_CoverPaterns.Length];
		randomIndex = Rehash(randomIndex);

		var mainColor = data.m_MainColor[Mathf.Abs(randomIndex) % data.m_MainColor.Length];
		var secColor = data.m_SecColor[Mathf.Abs(randomIndex) % data.m_SecColor.Length];
		randomIndex = Rehash(randomIndex);

		var ruColor = data.m_RuColor[Mathf.Abs(randomIndex) % data.m_RuColor.Length];
		randomIndex = Rehash(randomIndex);

		var expression = data.m_Expression[Mathf.Abs(randomIndex) % data.m_Expression.Length];
		this.RunChilds<SpriteRenderer>(s =>
		{
			// Matching is by substring of each child's name, and later checks overwrite earlier
			// ones. A name containing both "S" and "M" ends up with the main color.
			if (s.name.Contains("S"))
			{
				s.color = secColor;
			}
			if (s.name.Contains("M"))
			{
				s.color = mainColor;
			}
			if (s.name.Contains("Patern"))
			{
				s.sprite = boxPatern;
			}
			if (s.name.Contains("Bant"))
			{
				s.color = ruColor;
			}
			if (s.name.Contains("Cover"))
			{
				s.sprite = coverPatern;
			}
			if (s.name.Contains("Cover"))
			{
				s.sprite = coverPatern;
			}
			if (s.name.Contains("Expre"))
			{
				s.sprite = expression;
			}
		});


		SafeRun(() =>
		{
			// The opened look shows only when a box is both unpacked and available; otherwise the
			// animated closed box stays. The overlay covers days that have not come yet.
			m_UnpackedTransform.gameObject.SetActive(unpacked && available);
			m_AnimationTransform.gameObject.SetActive(!unpacked || !available);
			m_TopOverdraw.gameObject.SetActive(!available);
			var color = m_Color;
			if (unpacked)
			{
				color = m_UnpackedColor;
			}
			m_Down.GetComponent<SpriteRenderer>().color = color;
			// The overlay reuses the bottom's color at 0.87 alpha.
			color.a = 0.87f;
			m_TopOverdraw.GetComponent<SpriteRenderer>().color = color;
			// The clickable image is enabled only for boxes that can be opened now.
			m_Gui.GetComponent<Image>().enabled = available && !unpacked;

			m_DayText.color = thisDay ? m_CurrientDayColor : m_NormalDayColor;
		});

		// Only available, unopened boxes join the idle animations; the hidden animation of an opened
		// box is told too.
		foreach (var a in GetComponentsInChildren<CalendarItemAnimation>(true)) a.SetAnimationg(available && !unpacked);
	}

	private static int Rehash(int value)
	{
		return new System.Random(value).Next();
	}

	[Sirenix.OdinInspector.Button(Name = "Generate")]
	protected void Generate()
	{
		// Editor button that previews a random look as an available, unopened box.
		var index = Random.Range(0, 1000000);
		SetParameters(index,true, false,false);
	}

    public void OnClick()
    {
        GuiDialogsManager.Instance.CloseDialogs();
        var newProject = m_Project;
        // The fade is told whether the box's project differs from the current world.
        var newWorld = World.Instance.GetWorld() != newProject;
        Fader.Instance.FadeIn(
            () => { StateManager.Instance.SetState(new GamePlayState(m_Project, m_Floor, m_Side, false)); }, newWorld);
    }
}
