/*
 * Shows one entry of m_Sprouts, one of m_Mustashes, a tint from m_Colors and a size, all taken
 * from the saved parameters, and changes them when Randomize runs. Init and ApplyState apply the
 * parameters at once through Refresh(true). Randomize changes two of the three looks, grows the
 * size and calls Refresh(false), which opens a two-second window in which Update eases the size
 * factor and the tint toward their targets.
 */
using UnityEngine;

public class PandoraMashroom : MagicAnimalSproutRelease
{
    [SerializeField]
    protected Transform[] m_Sprouts;
    [SerializeField]
    protected Transform[] m_Mustashes;
    [SerializeField]
    protected SpriteRenderer[] m_ColorificationSprites;

    [SerializeField]
    protected OptiMomentFactorAnimation m_Animation;

    [SerializeField]
    protected Color[] m_Colors;

    /// <summary>
    /// Holds the saved look; GetState hands out this same instance, and ApplyState replaces it with
    /// the object passed in.
    /// </summary>
    protected PandoraMashroomMicroSaveData m_Params = new PandoraMashroomMicroSaveData();

    /// <summary>
    /// Current and target size factor sent to m_Animation; the target is Size / 2, so Size 0, 1 and
    /// 2 give 0, 0.5 and 1.
    /// </summary>
    protected float m_F;
    protected float m_FTarget;
    protected Color m_Color;
    protected Color m_ColorTarget;

    /// <summary>
    /// Seconds left for Update to animate; a fast refresh sets -1, so Update does nothing.
    /// </summary>
    protected float m_Time;

    protected override void Init()
    {
        base.Init();

        Refresh(true);
    }

    public override StateMicroSaveData GetState()
    {
        return m_Params;
    }

    public override void ApplyState(StateMicroSaveData data)
    {
        m_Params = (PandoraMashroomMicroSaveData)data;

        Refresh(true);
    }

    protected void Refresh(bool fast)
    {
        for (int i = 0; i < m_Sprouts.Length; i++)
        {
            // Only the child whose index equals the saved Sprout stays active; an index outside
            // the array leaves every child hidden.
            m_Sprouts[i].gameObject.SetActive(i == m_Params.Sprout);
        }

        for (int i = 0; i < m_Mustashes.Length; i++)
        {
            m_Mustashes[i].gameObject.SetActive(i == m_Params.Mustashe);
        }

        m_ColorTarget = m_Colors[m_Params.Color];

        if (fast)
        {
            m_Color = m_ColorTarget;

            foreach (var i in m_ColorificationSprites)
            {
                i.color = m_ColorTarget;
            }
        }

        m_FTarget = m_Params.Size / 2.0f;

        if (fast)
        {
            m_F = m_FTarget;

            m_Animation.SetF(m_FTarget);
        }

        // At 0.5 per second the size factor needs one second for a 0.5 step and two seconds for
        // the full 0 to 1 range.
        m_Time = fast ? -1.0f : 2.0f;
    }

    public void Randomize()
    {
        var x = Random.Range(0, 10000) % 2;

        {
            // Size grows by one per call and stops at 2, so 1 becomes 2 and 2 stays 2.
            m_Params.Size = Mathf.Clamp(m_Params.Size + 1, 0, 2);
        }

        var l = new System.Collections.Generic.List<int>();

        l.Add(0);
        l.Add(1);
        l.Add(2);

        // Draws two of the three categories without replacement (0 sprout, 1 mustashe, 2 color),
        // so two different looks change; a category with at most one option changes nothing.
        for (int i = 0; i < 2; i++)
        {
            var x2 = Random.Range(0, 10000) % l.Count;
            var x3 = l[x2];

            l.RemoveAt(x2);
            if (x3 == 0 && m_Sprouts.Length > 1)
            {
                var s = m_Params.Sprout;

                // Rerolls until the index differs; the Length > 1 guard keeps this loop finite.
                while (s == m_Params.Sprout)
                {
                    m_Params.Sprout = Random.Range(0, 10000) % m_Sprouts.Length;
                }
            }
            else if (x3 == 1 && m_Mustashes.Length > 1)
            {
                var s = m_Params.Mustashe;

                while (s == m_Params.Mustashe)
                {
                    m_Params.Mustashe = Random.Range(0, 10000) % m_Mustashes.Length;
                }
            }
            else if (x3 == 2 && m_Colors.Length > 1)
            {
                var s = m_Params.Color;

                while (s == m_Params.Color)
                {
                    m_Params.Color = Random.Range(0, 10000) % m_Colors.Length;
                }
            }
        }

        Refresh(false);

        // Every AchievementMarker under this object starts its achievement after each
        // randomization.
        RunChilds<AchievementMarker>((a) =>
        {
            a.StartAchievement(AchievementType.SimpleAchievement, 0.0f);
        });
    }

    protected void Update()
    {
        if (m_Time > 0.0f)
        {
            m_Time -= Time.deltaTime;

            m_F = Mathf.MoveTowards(m_F, m_FTarget, 0.5f * Time.deltaTime);

            m_Animation.SetF(m_F);

            // Closes 10% of the remaining gap per frame, so how fast the tint settles depends on
            // the frame rate.
            m_Color = Color.Lerp(m_Color, m_ColorTarget, 0.1f);

            foreach (var i in m_ColorificationSprites)
            {
                i.color = m_Color;
            }
        }
    }
}
