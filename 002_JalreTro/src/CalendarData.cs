/*
 * Asset of pools for calendar boxes. CalendarItem picks a box pattern, a cover pattern, main,
 * secondary and m_RuColor colors, and an expression sprite from its arrays, so every array needs
 * at least one entry.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Calendar Data", menuName = "GamePlay/CalendarData", order = 1)]
public class CalendarData : DataObject
{
    [Sirenix.OdinInspector.FoldoutGroup("Box Paterns")]
    public Sprite[] m_BoxPatern;

	[Sirenix.OdinInspector.FoldoutGroup("Cover Paterns")]
	public Sprite[] m_CoverPaterns;
	[Sirenix.OdinInspector.FoldoutGroup("Main color")]
	public Color[] m_MainColor;

	[Sirenix.OdinInspector.FoldoutGroup("Sec color")]
	public Color[] m_SecColor;

	[Sirenix.OdinInspector.FoldoutGroup("Ru color")]
	public Color[] m_RuColor;

	[Sirenix.OdinInspector.FoldoutGroup("Expression")]
	public Sprite[] m_Expression;
}
