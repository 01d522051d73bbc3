/*
 * Mirrors a liquid container's level and colour onto its visuals. Init collects the materials of
 * the listed transforms and the sprite renderers beneath them. After every level change, fill,
 * colour change or restored state, each of them is re-tinted and the animation factor is set from
 * the fill fraction.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

public class LiquidContainerVisual : LiquidContainer
{
	[SerializeField]
	protected OptiMomentFactorAnimation m_Animation;
	[SerializeField]
	protected List<Transform> m_MaterialsTransforms;
	/// <summary>
	/// Filled from Renderer.material, which gives per-object material instances, so tinting does
	/// not touch shared materials.
	/// </summary>
	protected List<Material> m_Materials = new List<Material>();
	protected List<SpriteRenderer> m_Sprites = new List<SpriteRenderer>();
	protected string m_ClipName = string.Empty;

	protected override void Init()
	{
		base.Init();
		foreach ( Transform t in m_MaterialsTransforms )
		{
			StaticRun<Renderer>( t, r => 
			{
				m_Materials.Add( r.material );
			} );

			StaticRunChilds<SpriteRenderer>( t, r =>
			{
				// Renderers without a sprite are left out and never tinted.
				if ( r.sprite != null )
				{
					m_Sprites.Add( r );
				}
			} );
		}
		RefreshLiquidLevelVisual();
	}

	protected void OnEnable()
	{
		if ( m_ClipName != string.Empty )
		{
			RefreshLiquidLevelVisual();
		}
	}

	public override int ChangeLiquidLevel(int delta, LiquidContainer source, LiquidParameters parameters, Color c = default(Color), bool ignoreDeltaForColor=false)
	{
		int f = base.ChangeLiquidLevel(delta, source, parameters, c, ignoreDeltaForColor);
		RefreshLiquidLevelVisual();
		return f;
	}

	public virtual void RefreshLiquidLevelVisual()
	{
		SetLiquidColor(m_LiquidColor);
		// m_LiquidValue is divided by 1000 and then by the maximum. For example, 500000 with a
		// maximum of 1000 gives 0.5; values outside 0..1 are clamped.
		float k = Mathf.Clamp(m_LiquidValue / 1000f / Parameters().m_MaxValue, 0, 1);
		m_Animation.SetF(k);

    }

    public virtual void SetLiquidColor(Color c)
	{
		foreach ( Material m in m_Materials )
		{
			m.color = c;
		}

		foreach ( SpriteRenderer s in m_Sprites )
		{
			s.color = c;
		}
	}

	public override void Fill(int proc, Color color, LiquidParameters parameters = null)
	{
		base.Fill(proc, color, parameters);
		RefreshLiquidLevelVisual();
	}

	public override void ApplyState(StateMicroSaveData data)
	{
		// Save data of any other type is ignored, and level and visuals stay unchanged.
		if ( data is LiquidContainerMicroSaveData )
		{
			base.ApplyState(data);
			RefreshLiquidLevelVisual();
		}
	}

	public override void SetColor(Color color, float lerp)
	{
		base.SetColor(color, lerp);
		RefreshLiquidLevelVisual();
	}
}
