/*
 * Counts how often each name is added, plus an overall total, and keeps the most recent character
 * flag given for each name.
 */
using System.Collections.Generic;

public class AnalyticsManagerContainer
{
	protected Dictionary<string, AnalyticsManagerContainerData> m_Dic = new Dictionary<string, AnalyticsManagerContainerData>();
	protected int m_Count;

	public int Add(string name, bool character)
	{
		if (!m_Dic.ContainsKey(name))
		{
			m_Dic[name] = new AnalyticsManagerContainerData();
		}

		// Add returns the per-name count after the increment. Adding "ball" twice returns 1, then
		// 2, while m_Count counts every Add across all names until Clear resets both.
		m_Dic[name].Count++;
		m_Dic[name].Character = character;
		m_Count++;
		return m_Dic[name].Count;
	}

	public int GetCount()
	{
		return m_Count;
	}

	public void Clear()
	{
		m_Dic.Clear();
		m_Count = 0;
	}

	public Dictionary<string, AnalyticsManagerContainerData> GetDictionary()
	{
		return m_Dic;
	}

	public class AnalyticsManagerContainerData
	{
		public bool Character;
		public int Count;
	}
}
