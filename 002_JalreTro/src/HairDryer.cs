/*
 * A brush whose press state drives a looping dryer sound and root particles, and which keeps one
 * particle copy for each effect it touches. Touched effects are kept in a set. Every change to the
 * press state or to that set calls RefreshVolumeAndParticles, which pauses or resumes the loop,
 * sets volume and pitch, removes copies for effects no longer touched and spawns tinted copies for
 * new ones. When an effect stops being touched, its character plays a Wow expression.
 */
using System.Collections.Generic;
using UnityEngine;

public class HairDryer : DynamicBrush
{
	[SerializeField]
	protected ParticleSystem m_RootParticles;

	[SerializeField]
	protected GameObject m_Source;

    protected HashSet<HorseBrushEffect> m_Effects = new HashSet<HorseBrushEffect>();

	protected Dictionary<HorseBrushEffect, GameObject> m_Particles = new Dictionary<HorseBrushEffect, GameObject>();

	protected AudioElement m_DragAudio;


	protected override void Init()
    {
        base.Init();

        SetType(typeof(HorseBrushEffect));

		// The source stays inactive and is used only as a template for the per-effect copies.
		m_Source.SetActive(false);
		// Created once in Init and only paused, resumed or adjusted after that.
		m_DragAudio = SoundManager.Instance.CreateAudioLoop(ForestSounds.Floor1.HairDryerLoop, transform, true);

        RefreshVolumeAndParticles();
    }

    public override void ActionDown(Vector3 mousePosition, int index)
	{
		base.ActionDown(mousePosition, index);

		RefreshVolumeAndParticles();
	}

	public override void ActionUp(Vector3 mousePosition)
	{
		base.ActionUp(mousePosition);

        RefreshVolumeAndParticles();
    }

    public override void ResetState()
    {
        base.ResetState();

        m_Effects.Clear();

		RefreshVolumeAndParticles();
    }

	protected override void InteractionAdded(object o)
	{
		base.InteractionAdded(o);

		m_Effects.Add((HorseBrushEffect)o);

		RefreshVolumeAndParticles();
	}

	protected override void InteractionRemoved(object o)
    {
		base.InteractionRemoved(o);

        HorseBrushEffect e = (HorseBrushEffect)o;
        
		m_Effects.Remove(e);

        RefreshVolumeAndParticles();

        e.GetParentObject().Run<CharacterEmotions>(
            (CharacterEmotions c) =>
            {
                c.PlayExpression(ExpressionType.Wow);
            });
    }

    
	protected void RefreshVolumeAndParticles()
	{
        m_RootParticles.EnableEmission(m_Pressed);
        m_DragAudio.Pause(!m_Pressed);
        // Touching any effect gives volume 1 and pitch 1.1; touching none gives 0.4 and 0.8.
        m_DragAudio.SetParameter(new Volume(m_Effects.Count > 0 ? 1f : 0.4f));
        m_DragAudio.SetParameter(new AudioPitch(m_Effects.Count > 0 ? 1.1f : 0.8f));

		// Keys are collected first because the dictionary cannot be changed while it is being
		// enumerated.
		List<HorseBrushEffect> todel = new List<HorseBrushEffect>();

		foreach (HorseBrushEffect e in m_Particles.Keys)
		{
			if (!m_Effects.Contains(e))
			{
				todel.Add(e);
			}
		}
        
		foreach (HorseBrushEffect e in todel)
		{
            AdvancedMonoBehaviour.StaticRunChilds<ParticleSystem>(
                m_Particles[e].transform,
                (ParticleSystem p) =>
                {
                    // Emission stops now and the object is destroyed two seconds later, so
                    // particles already emitted can play out.
                    p.EnableEmission(false);
                });
			GameObject.Destroy(m_Particles[e], 2f);
			m_Particles.Remove(e);
		}

		foreach (HorseBrushEffect e in m_Effects)
		{
			if (!m_Particles.ContainsKey(e))
			{
				GameObject newObj = GameObject.Instantiate(m_Source, m_Source.transform.parent);
				m_Particles[e] = newObj;
                newObj.SetActive(true);

				Color color = Color.white;

				// The last colour whose channels sum to less than 2.9 is used, which skips
				// near-white colours. White at 3.0 is skipped, (0.8, 0.5, 0.2) at 1.5 is taken,
				// and if none qualify the copy stays white.
				foreach (Color c in e.GetColors().Values)
				{
					if (c.r + c.g + c.b < 2.9f)
					{
						color = c;
					}
				}

				color.a = 1f;

                AdvancedMonoBehaviour.StaticRunChilds<ParticleSystem>(
                    newObj.transform,
                    (ParticleSystem ps) =>
                    {
                        var main = ps.main;

                        var gradient = main.startColor;
						
                        gradient.colorMin = color;
                        gradient.colorMax = color;

                        main.startColor = gradient;
                    });
			}
		}
	}
}
