/*
 * Potion tap built on WaterStream: it starts with blank MagicLiquidParameters set on itself and on
 * its stream's LiquidContainer and restores them on ResetState, animates the handle and plays open
 * or close sounds when pouring toggles, and runs an endless fill loop that feeds a snapped glass
 * first and otherwise one of its own containers.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class MagicGlassHandle : WaterStream
{
	[SerializeField]
	protected SoundType m_OpenSoundType;
	[SerializeField]
	protected SoundType m_CloseSoundType;

	[SerializeField]
	protected OptiTwoStateAnimationController m_HandleAnim;

	[SerializeField]
	protected SnapperHolder m_GlassSnapper;

	[SerializeField]
	protected Color m_Color;

	protected override void Init()
	{
		base.Init();
		ResetLiquidParameters();
	}

	protected void ResetLiquidParameters()
	{
		MagicLiquidParameters param = new MagicLiquidParameters();
		SetLiquidParameters(param);
	}

	public override void SetLiquidParameters(LiquidParameters p)
	{
		base.SetLiquidParameters(p);
		m_LiquidStream.GetComponent<LiquidContainer>().SetLiquidParameters(p);
	}

	public void SetColor(Color color)
	{
		m_Color = color;
		m_Flow.SetStartColor(color);
		m_LiquidStream.GetComponent<LiquidContainer>().SetColor(color, 0.0f);
	}

	protected override void SetPouring(bool value, bool silent)
	{
		base.SetPouring(value, silent);

		// Silent changes skip the sound but still move the handle animation.
		if (!silent)
		{
			SoundManager.Instance.CreateAudio(
					value ? m_OpenSoundType.m_SoundEnum : m_CloseSoundType.m_SoundEnum,
					0.0f, false,
					this.transform, true);
		}

		m_HandleAnim.Play(value, silent);
	}

	protected override IEnumerator FillLiquidContainerMethod()
	{
		while (true)
		{
			bool used = false;

			Snapper selectedSnapper = m_GlassSnapper.GetAnySnappedSnapper();
			if (selectedSnapper != null)
			{
				selectedSnapper.RunChilds<LiquidContainer>(l =>
				{
					// Every eligible container in the glass is filled; used then stops the
					// fallback loop below.
					if (l.Parameters().m_CanTakeFrom.Contains(LiquidContainerType.FoodSourceContainer) && l.GetLiquidFillRate() < 100)
					{
						// Rounds 500 units per second to a whole step: a 0.016 s frame gives 8.
						int liq = (int)(500.0f * Time.deltaTime + 0.5f);
						l.ChangeLiquidLevel(liq, null, m_LiquidParameters, m_Color);
						used = true;
					}
				});
			}
			
			foreach (LiquidContainer l in m_Containers)
			{
				// Only the first container that can take from a FoodSourceContainer and is below
				// 100 gets liquid.
				if (!used && l.Parameters().m_CanTakeFrom.Contains(LiquidContainerType.FoodSourceContainer) && l.GetLiquidFillRate() < 100)
				{
					int liq = (int)(500.0f * Time.deltaTime + 0.5f);
					l.ChangeLiquidLevel(liq, null, m_LiquidParameters, m_Color);
					used = true;
				}
			}

			yield return null;
		}
	}

	public override void ResetState()
	{
		base.ResetState();
		ResetLiquidParameters();
	}
}
