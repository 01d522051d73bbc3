/*
 * Selects one of several waterfalls. Switch steps the current index by a direction, and Refresh
 * wraps it, shows only the matching fall and particle objects, and gives a new matching bath
 * behaviour to every WaterFallSH under the snap holder transform. The index is the only value that
 * is saved and restored.
 */
using UnityEngine;

public class WaterfallCenter : InteractableObject
{
	[SerializeField]
	protected GameObject[] m_FallsGmeObjects;

	[SerializeField]
	protected GameObject[] m_ParticlesGmeObjects;

	[SerializeField]
	protected Transform m_SnapperHolderTransform;

	protected int m_CurIndex;


	public void Switch(int direction)
	{
		m_CurIndex += direction;
		Refresh();
	}

    protected void Refresh()
	{
		// Wrapping handles negative steps: with three falls, an index of -1 gives -1 % 3 = -1,
		// adding 3 gives 2, and 2 % 3 stays 2.
		m_CurIndex %= m_FallsGmeObjects.Length;
        m_CurIndex += m_FallsGmeObjects.Length;
        m_CurIndex %= m_FallsGmeObjects.Length;

		for (int i = 0; i < m_FallsGmeObjects.Length; i++)
		{
			m_FallsGmeObjects[i].SetActive(i == m_CurIndex);
		}
        
		for (int i = 0; i < m_ParticlesGmeObjects.Length; i++)
		{
			m_ParticlesGmeObjects[i].SetActive(i == m_CurIndex);
		}

		// A fresh behaviour object is created on every refresh, so its step counter starts over.
		BathFunction function = GetFunction(m_CurIndex);

		AdvancedMonoBehaviour.StaticRunChilds<WaterFallSH>(
			m_SnapperHolderTransform,
			(WaterFallSH w) =>
			{
				w.SetFunction(function);
			});
	}

	public override StateMicroSaveData GetState()
	{
		return new IntMicroSaveData()
		{
			ValueI = m_CurIndex
		};
	}

	public override void ApplyState(StateMicroSaveData data)
	{
        IntMicroSaveData d = (IntMicroSaveData)data;

		m_CurIndex = d.ValueI;
		Refresh();
	}

	public override void ResetState()
	{
		base.ResetState();
		m_CurIndex = 0;
		Refresh();
	}

	/// <summary>
	/// Any index other than 0, 1 or 2 yields null.
	/// </summary>
	protected BathFunction GetFunction(int index)
	{
		BathFunction func = null;

		switch (index)
		{
			case 0:
				func = new PutosFunction(PutosSpriteType.Cream);
				break;

			case 1:
                func = new PutosFunction(PutosSpriteType.DirtLeaves);
                break;

			case 2:
				func = new WaterFunction();
				break;
		}

        return func;
	}
}
