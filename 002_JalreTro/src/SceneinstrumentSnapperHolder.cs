/*
 * Turns a snap slot into a stage instrument: when a character snaps in, a composition animation
 * and a music band start, DepartObject children move toward the character, and configured objects
 * swap visibility. Releasing or resetting reverses all of it. While the slot is occupied, each
 * entry of m_Animations fires on its own random timer between m_MinTime and m_MaxTime. The slot
 * takes only one character, and the snap spot it gets depends on the character's size effect or
 * giant type.
 */
using UnityEngine;

public class SceneinstrumentSnapperHolder : SnapperHolderAnimation
{
    [SerializeField]
    protected PlayAnimationOnceOnDown[] m_Animations;

    [SerializeField]
    protected float m_MinTime;

    [SerializeField]
    protected float m_MaxTime;

    [SerializeField]
    protected Animation m_CompositionAnimation;

    [SerializeField]
    protected InstrumentMusicType m_MusicType;

    [SerializeField]
    protected SoundType m_Sound;

    [SerializeField]
    protected GameObject[] m_ObjectsToEnableOnSnap;

    [SerializeField]
    protected GameObject[] m_ObjectsToDisableOnSnap;

    [SerializeField]
    protected float m_Panning;

	protected float[] m_Times;

    protected bool m_SnappedRun;

    protected MusicBandAudioClass m_Band;

	protected override void SnapSilent(Snapper snapper)
	{
		base.SnapSilent(snapper);

		Run(snapper.GetParentObject().GetComponent<CharacterBase>());
	}

    public override void Release(Snapper snapper)
	{
		base.Release(snapper);

		Run(null);
	}

    /// <summary>
    /// Returns -1 when the slot is occupied. Otherwise a size effect of 1 gets spot 2, a size
    /// effect of -1 gets spot 1, a giant gets spot 3 and anything else gets spot 0. The size check
    /// comes first, so a giant with a size effect gets 1 or 2.
    /// </summary>
    public override int GetFreeSpotIndex(Snapper snapper = null)
    {
        if (GetAnySnappedSnapper() != null)
        {
            return -1;
        }

        if (snapper == null)
        {
            return base.GetFreeSpotIndex(snapper);
        }

        BehaviourDecisionBase behaviour = snapper.GetParentObject().GetComponent<BehaviourDecisionBase>();

        if (behaviour != null)
        {
            MagicSizeDecisionType decision = behaviour.Get<MagicSizeDecisionType>();

            if (decision != null)
            {
				if (decision.GetSizeEffect() == 1)
				{
                    return 2;
				}                    
                
				if(decision.GetSizeEffect() == -1)
				{
					return 1;
				}
            }
        }

        if (snapper.GetParentObject().GetComponent<CharacterBase>() is GiantCharacter)
        {
            return 3;
        }

        return 0;
    }

	protected override void Init()
    {
		base.Init();

		m_Band = new MusicBandAudioClass(transform, m_Sound, m_MusicType, m_Panning);

        // One countdown per animation, indexed the same way as m_Animations.
        m_Times = new float[m_Animations.Length];

		for (int i = 0; i < m_Times.Length; i++)
		{
			RandomizeTime(i);
		}

        // Starts in the empty state, so the band is off and the swap objects show their released
        // side.
        Run(null);
    }

    protected void FixedUpdate()
    {
        if (m_SnappedRun)
		{
			for (int i = 0; i < m_Times.Length; i++)
			{
				// Example: with min 1 and max 3, each animation replays every 1 to 3 seconds,
				// independently of the others.
				m_Times[i] -= Time.fixedDeltaTime;

				if (m_Times[i] <= 0f)
				{
					m_Animations[i].Run();

					RandomizeTime(i);
				}
			}
		}
    }

    protected void RandomizeTime(int i)
    {
        m_Times[i] = UnityEngine.Random.Range(m_MinTime, m_MaxTime);
    }

    protected void Run(CharacterBase character)
    {
        bool run = character != null;
		
		m_SnappedRun = run;

        // Stopping first makes each new snap replay the composition from its start.
        m_CompositionAnimation.Stop();

		if (run)
		{
			m_CompositionAnimation.Play();
		}        
        
		if (run)
		{
            m_Band.On();
		}
		else
		{
            m_Band.Off();
		}

        RunChilds<DepartObject, ObjectBase>(
            (DepartObject d) =>
			{
                if (character != null)
                {
                    // The giant flag is passed along, so departing objects can react differently
                    // to a GiantCharacter.
                    d.Move(character.transform, character is GiantCharacter);
                }
                else
                {
                    d.MoveBack();
                }
			});

        foreach (GameObject obj in m_ObjectsToEnableOnSnap)
		{
			obj.SetActive(run);
		}

        foreach (GameObject obj in m_ObjectsToDisableOnSnap)
        {
            obj.SetActive(!run);
        }
    }

    protected void OnDisable()
    {
        // The null-conditional covers a disable that happens before Init has created the band.
        m_Band?.Off();
    }

    protected void OnEnable()
    {
        // Resumes the band only if a character is still snapped when the object is re-enabled.
        if (m_SnappedRun)
        {
            m_Band.On();
        }
    }

    public override void ResetState()
    {
        base.ResetState();

        Run(null);
    }
}
