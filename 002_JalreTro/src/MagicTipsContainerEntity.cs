/*
 * Wraps one tip scene. Load instantiates the prefab under a parent, optionally puts an extra
 * object on its "Thing1" node, caches the first Animation and leaves the scene hidden. Play and
 * Stop toggle the scene's active state, IsFinished reads the cached animation, and Destruct
 * destroys both instances.
 */
using UnityEngine;

public class MagicTipsContainerEntity : MonoBehaviour
{
	[SerializeField] public GameObject m_Prefab;
	[SerializeField] public GameObject m_AdditionalObject;
	protected Animation m_Animation;
	protected GameObject m_Scene;
	protected GameObject m_Object;

	public void Load(Transform parent)
	{
		m_Scene = Instantiate(m_Prefab);
		m_Scene.transform.parent = parent;
		GameObjectHelper.Identity(m_Scene.transform);
		// A direct child is looked up first, then a deep search through the hierarchy.
		var thing = m_Scene.transform.Find("Thing1");
		if (thing == null)
		{
			thing = m_Scene.transform.FindDeepChild("Thing1");
		}
		// The extra object is created only when both the prefab field and the Thing1 node exist,
		// so m_Object can stay null.
		if (m_AdditionalObject != null && thing != null)
		{
			m_Object = Instantiate(m_AdditionalObject);
			m_Object.transform.parent = thing.transform;
			GameObjectHelper.Identity(m_Object.transform);
		}
		// Only this first Animation drives GetLength and IsFinished, while SetSpeed touches every
		// Animation in the scene.
		m_Animation = m_Scene.GetComponentInChildren<Animation>();
		Stop();
	}

	public void Play()
	{
		m_Scene.SetActive(true);
	}

	public void Stop()
	{
		m_Scene.SetActive(false);
	}

	public void SetSpeed(float speed)
	{
		// Sets the speed of each child Animation's default clip. For example, 2 halves the play
		// time.
		AdvancedMonoBehaviour.StaticRunChilds<Animation>(m_Scene.transform, a =>
		{
			a[a.clip.name
				].speed = speed;
		});
	}

	public float GetLength()
	{
		return m_Animation[m_Animation.clip.name].length;
	}

	public void Destruct()
	{
		if (m_Object != null)
		{
			Destroy(m_Object);
		}
		m_Object = null;
		if (m_Scene != null)
		{
			Destroy(m_Scene);
		}
		m_Scene = null;
	}

	public bool IsFinished()
	{
		return !m_Animation.isPlaying;
	}
}
