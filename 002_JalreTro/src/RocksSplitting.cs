/*
 * A rock that the player chips with hits. The first hits remove rock pieces, and later hits drop
 * small diamonds of one colour onto a fall area until the crystals are used up. m_Clicks is the
 * single progress counter: it is saved by GetState and restored by ApplyState. It also decides
 * which pieces show and whether a click plays the stone or the crystal effect. m_BreakTime adds a
 * random number of extra hits before each crystal drops, and it is drawn again after every drop
 * and on load.
 */
using UnityEngine;

public class RocksSplitting : InteractableObject
{
    [SerializeField] protected ParticleType m_RushParticles;
    [SerializeField] protected SoundType m_RushRockAudio;
    [SerializeField] protected SoundType m_RushCrystalAudio;
    [SerializeField] protected Animation m_RockRushAnimation;
    [SerializeField] protected Animation m_CrystalRushAnimation;
    [SerializeField] protected Transform m_RushEffectPositionTransform;
    [SerializeField] protected ParticleType m_SplitParticle;
    [SerializeField] protected Diamond.DiamondColors m_CrystalColor;
    [SerializeField] protected GameObject[] m_Rocks;
    [SerializeField] protected GameObject[] m_Crystals;
    [SerializeField] protected CrystalsIC m_Creator;
    [SerializeField] protected PhysicsBody m_FallPlace;
    [SerializeField] protected PhysicsBody m_ClickZone;
    [SerializeField] protected PhysicsBody m_DynamicZone;

    [SerializeField] protected StaticHint m_Hint;

    /// <summary>
    /// Values up to 4 count removed stones, after which it rises by one per dropped crystal; clicks
    /// above 15 are ignored.
    /// </summary>
    protected int m_Clicks;
    /// <summary>
    /// Hits still to absorb before the next crystal drops, drawn from 2 to 4 because integer Range
    /// excludes 5.
    /// </summary>
    protected int m_BreakTime;

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        base.ActionDown(mousePosition, index);

        // Past 15 no effect plays, and BreakOffCrystal has switched off the click and dynamic
        // zones.
        if (m_Clicks > 15)
        {
            return;
        }
        if (m_Clicks > 3)
        {
            DiamondBreakOffsRushEffect();
        }
        else
        {
            StoneBreakOffsRushEffect();
        }
    }

    /// <summary>
    /// In the stone phase the effect appears at the given position; in the crystal phase it appears
    /// at this object's position, one unit lower in z.
    /// </summary>
    public void Hit(Vector3 position)
    {
        if (m_Clicks > 3)
        {
            Vector3 pos = transform.position;
            pos.z--;
            ParticleManager.CreateEffect(m_SplitParticle, pos, 2);

            // For example, with m_BreakTime 2, two hits only play the split effect and the third
            // hit drops a crystal.
            if (m_BreakTime > 0)
            {
                --m_BreakTime;
            }
            else
            {
                ++m_Clicks;

                GameObject created = m_Creator.CreateObject();
                Diamond cd = created.GetComponent<Diamond>();
                // A random value modulo Size_Count, plus one, picks a value from 1 to Size_Count.
                cd.CreateDiamond(UnityEngine.Random.Range(0, 100000) % Diamond.Size_Count + 1, m_CrystalColor);
                cd.ChangeSize(Diamond.DiamondSize.Small);

                ObjectDropPlacementModelParams dmp = new ObjectDropPlacementModelParams();
                dmp.m_Position = m_FallPlace.GetRandomPoint();
                // Drop height falls between 0.5 and 0.9.
                dmp.m_Height = 0.5f + UnityEngine.Random.Range(0.0f, 0.4f);
                created.GetComponent<StandardDynamicBehaviourModel>().CreatePlacementModel("Drop", string.Empty, dmp);

                BreakOffCrystal();
                RandomizeBreakTime();

                ForgetHints();
            }
        }
        else
        {
            ForgetHints();

            // Each stone hit raises m_Clicks by one and hides one more rock. The hit at 3 gives 4,
            // which hides rocks 0 to 3 and moves later hits to the crystal phase.
            BreakOffStone(m_Clicks + 1);
            position.z--;
            ParticleManager.CreateEffect(ParticleType.RockShards, position, 2);
            
        }

        // One of three hit sounds is chosen at random on every hit.
        string[] audio = new string[] { CastleSounds.Floor1.Kirtiklis1, CastleSounds.Floor1.Kirtiklis2, CastleSounds.Floor1.Kirtiklis3 };
        int index = UnityEngine.Random.Range(0, audio.Length);
        SoundManager.Instance.CreateAudio(audio[index], 0, false, transform);
    }

    protected void ForgetHints()
    {
        if(m_Hint!=null)
        {
            m_Hint.Forget();
        }
    }

    protected void StoneBreakOffsRushEffect()
    {
        m_RockRushAnimation.Stop();
        m_RockRushAnimation.Play();
        SoundManager.Instance.CreateAudio(m_RushRockAudio, 0, false, transform);
        ParticleManager.CreateEffect(m_RushParticles, m_RushEffectPositionTransform.position, 2);
    }
    protected void DiamondBreakOffsRushEffect()
    {
        m_CrystalRushAnimation.Stop();
        m_CrystalRushAnimation.Play();
        SoundManager.Instance.CreateAudio(m_RushCrystalAudio, 0, false, transform);
        ParticleManager.CreateEffect(m_RushParticles, m_RushEffectPositionTransform.position, 2);
    }

    /// <summary>
    /// Sets the counter directly, so loading and reset use this too; rock i stays visible only
    /// while i &gt;= n.
    /// </summary>
    protected void BreakOffStone(int n)
    {
        m_Clicks = n;
        for (int i = 0; i < m_Rocks.Length; ++i)
        {
            m_Rocks[i].SetActive(i >= n);
        }
    }

    protected void BreakOffCrystal()
    {
        // The zones stay enabled up to 15 clicks and switch off beyond that, keyed by this
        // object's hash code string.
        m_ClickZone.EnableBy(m_Clicks <= 15, GetHashCode().ToString());
        m_DynamicZone.EnableBy(m_Clicks <= 15, GetHashCode().ToString());

        // Crystals start breaking at 7 clicks, one more per three clicks: 7 to 9 hide crystal 0,
        // 10 to 12 hide crystals 0 and 1, and 13 to 15 hide 0 to 2. The explicit -1 is needed
        // because integer division turns -1/3 into 0, which would hide crystal 0 at 6 clicks.
        int c2 = m_Clicks - 7;
        int broken = c2 / 3;
        if (c2 < 0) broken = -1;
        for (int i = 0; i < m_Crystals.Length; ++i)
        {
            m_Crystals[i].SetActive(broken < i);
        }
    }



    public override StateMicroSaveData GetState()
    {
        // Only the click count is saved; m_BreakTime is drawn again on load.
        IntMicroSaveData data = new IntMicroSaveData();
        data.ValueI = m_Clicks;
        return data;
    }
    public override void ResetState()
    {
        base.ResetState();

        BreakOffStone(0);
        BreakOffCrystal();
    }
    public override void ApplyState(StateMicroSaveData data)
    {
        // The data must be the IntMicroSaveData that GetState produced, since the cast throws for
        // any other type.
        IntMicroSaveData cData = (IntMicroSaveData)data;

        BreakOffStone(cData.ValueI);
        BreakOffCrystal();
    }

    public override void PostLoad()
    {
        base.PostLoad();

        RandomizeBreakTime();
    }

    protected void RandomizeBreakTime()
    {
        m_BreakTime = UnityEngine.Random.Range(2, 5);
    }
}
