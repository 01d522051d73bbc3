/*
 * Scene-wide singleton that holds colour palettes, hue shifts, fire prefab names and dragon part
 * templates for the house and dragon editors. Awake registers Instance and OnDestroy clears it, so
 * callers reach it only while it exists.
 */
using UnityEngine;

public class DragonHouseManager : AdvancedMonoBehaviour
{
	public static DragonHouseManager Instance;

	[SerializeField]
	protected Color[] m_MainColor;

	[SerializeField]
	protected Color[] m_RandomizatorColor;

	[SerializeField]
	protected float[] m_Hue;

	[SerializeField]
	protected Color[] m_DragonColor;

	[SerializeField]
	protected Color[] m_DragonColorAlternate;

	[SerializeField]
	protected Color[] m_DragonColorAlternate2;

	[SerializeField]
	protected string[] m_FireNames;

	[SerializeField]
	protected GameObject[] m_ColorDragonParts;

	protected int m_Index;

	private void Awake()
	{
		InstanceStart(ref Instance);
	}

	private void OnDestroy()
	{
		InstanceStop(ref Instance);
	}

	public Color GetColor(CompositorObjectColorContainerType type, int i)
	{
		// The index is not checked and must fit the chosen array; any type not listed here reads
		// m_RandomizatorColor.
		if (type == CompositorObjectColorContainerType.HouseColor)
		{
			return m_MainColor[i];
		}
		if (type == CompositorObjectColorContainerType.DragonColor)
		{
			return m_DragonColor[i];
		}
		if (type == CompositorObjectColorContainerType.DragonColorAlternate)
		{
			return m_DragonColorAlternate[i];
		}
		if (type == CompositorObjectColorContainerType.DragonColorAlternate2)
		{
			return m_DragonColorAlternate2[i];
		}
		return m_RandomizatorColor[i];
	}

	public int GetHouseColorsCount()
	{
		// Counts only the standard palette; random house colours use it as the modulus.
		return m_MainColor.Length;
	}

	public float GetHouseHueDif(CompositorObjectColorContainerType type, int i)
	{
		if (type == CompositorObjectColorContainerType.HouseColor)
		{
			// House colours get no hue shift; all other types share m_Hue, indexed by i.
			return 0f;
		}
		return m_Hue[i];
	}

	public int GetDragonsColorsCount()
	{
		return m_DragonColor.Length;
	}

	public GameObject GetDragonFireSource(int index)
	{
		// Loads the named prefab from the DragonFires resources folder; index must fit
		// m_FireNames.
		return (GameObject)Resources.Load("DragonFires/" + m_FireNames[index]);
	}

	public GameObject GetColorDragonTemplate(DragonViewType t)
	{
		GameObject[] colorDragonParts = m_ColorDragonParts;
		foreach (GameObject gameObject in colorDragonParts)
		{
			// Every template needs a DragonObjectType; returns the first match, or null if none
			// matches.
			if (gameObject.GetComponent<DragonObjectType>().GetObjectType() == t)
			{
				return gameObject;
			}
		}
		return null;
	}

	public GameObject[] GetColorDragonTemplates()
	{
		return m_ColorDragonParts;
	}
}
