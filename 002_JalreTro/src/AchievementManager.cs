/*
 * Singleton that starts achievement effects. It finds the AchievementManagerSourceEntity for a
 * type among the components on its own GameObject and hands a new AchievementEntity to the
 * tracking base.
 */
using UnityEngine;

public class AchievementManager : TrackingManagerBase
{
	public static AchievementManager Instance;

	protected void Awake()
	{
		this.InstanceStart(ref Instance);
	}

	private void OnDestroy()
	{
		this.InstanceStop(ref Instance);
	}

	public AchievementEntity StartAchievement(Transform t, AchievementType type, float delay)
	{
		var source = GetSource(type);
		if (source != null)
		{
			var e = new AchievementEntity(t, transform, delay, source);
			StartEntity(e);
			return e;
		}
		return null;
	}
	public AchievementManagerSourceEntity GetSource(AchievementType type)
	{
		// Components are scanned on every call and the first one with a matching type wins, so
		// later duplicates are ignored.
		var components = GetComponents<AchievementManagerSourceEntity>();
		foreach (var c in components)
		{
			if (c.m_Type == type)
			{
				return c;
			}
		}
		return null;
	}
}
