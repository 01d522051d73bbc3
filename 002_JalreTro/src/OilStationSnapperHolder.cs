/*
 * Snap holder at the oil station. When a dragon snaps in, it turns off the dragon's fire, head
 * control and physics, and shows its fire expression and hint. Then it starts the fuel streams and
 * two looping sounds. Each fixed step feeds the streams a four-point path: two station points plus
 * the dragon's "Fire" and "FireBack" transforms. When the dragon's ColorDragonFire proc reaches
 * 0.999, it stops the streams, sets the dragon to idle and queues a laugh. TestStream runs the
 * same streams for two seconds toward m_TestTransforms when no dragon is snapped. A non-null
 * m_SnaperTransforms means a stream is running.
 */
using UnityEngine;

public class OilStationSnapperHolder : DragonLeftRightSnapperHolder
{
	[SerializeField]
	protected Transform[] m_StreamTransforms;

	[SerializeField]
	protected Transform m_OutStreamTransform;

	[SerializeField]
	protected HermiteSpriteStream[] m_Streams;

	[SerializeField]
	protected Transform[] m_TestTransforms;

	[SerializeField]
	protected StaticHint m_Hint;

	/// <summary>
	/// True while a TestStream preview runs; StopTest does nothing unless it is set.
	/// </summary>
	protected bool m_Testing;

	protected Transform[] m_SnaperTransforms;

	/// <summary>
	/// Holds the four world positions given to every stream on each fixed step.
	/// </summary>
	protected Vector3[] m_Positions;

	protected AudioElement m_GlugSound;

	protected AudioElement m_FuelRunSound;

	protected override void Init()
	{
		base.Init();
		// The loops are made only once; after that SetStream and TestStream only pause and resume
		// them.
		if (m_GlugSound == null)
		{
			m_GlugSound = SoundManager.Instance.CreateAudioLoop(PandoraSounds.GlugFuel, base.transform);
		}
		if (m_FuelRunSound == null)
		{
			m_FuelRunSound = SoundManager.Instance.CreateAudioLoop(CastleSounds.WaterLoop, base.transform, true, new AudioPitch(0.85f));
		}
	}

	public override void Snap(Snapper snapper)
	{
		// Ends any running preview first, so its transforms are not mixed with the snapped
		// dragon's.
		StopTest();
		snapper.GetParentObject().RunChildsObjectScope(delegate(ColorDragonFire c)
		{
			// Gives the dragon the first stream's fire index, so the fuel colour matches; it is
			// set only when the two differ.
			int fireIndex = m_Streams[0].GetFireIndex();
			if (fireIndex != c.GetFireIndex())
			{
				c.SetFireIndex(fireIndex, true);
			}
		});
		snapper.RunChilds(delegate(ColorDragonCharacterSH sh)
		{
			sh.ReleaseForced();
		});
		m_Hint.StopHint();
		m_Hint.Forget();
		base.Snap(snapper);
	}

	protected override void SnapSilent(Snapper snapper)
	{
		base.SnapSilent(snapper);
		snapper.GetParentObject().RunChildsObjectScope(delegate(ColorDragonFire c)
		{
			c.EnableFire(false);
		});
		snapper.GetParentObject().RunChildsObjectScope(delegate(ColorDragonHeadControl c)
		{
			// This holder's hash code is the key, so the matching EnableHeadControl call in
			// Release lifts exactly this lock.
			c.EnableHeadControl(false, GetHashCode().ToString());
		});
		snapper.GetParentObject().Run(delegate(ColorDragonEmotions e)
		{
			e.PlayExpression(ExpressionType.Fire, true);
		});
		snapper.GetParentObject().Run(delegate(ColorDragonHint h)
		{
			h.StartHint();
		});
		SetPhysicsForDragon(snapper, false);
	}

	public override void PlayEffects(Snapper snapper)
	{
		base.PlayEffects(snapper);
		SetStream(snapper);
	}

	public override void PostLoad()
	{
		base.PostLoad();
		// After loading, brings back stream and sound for a dragon already snapped; with none
		// snapped it gets null and turns everything off.
		SetStream(GetAnySnappedSnapper());
	}

	public override void Release(Snapper snapper)
	{
		SetPhysicsForDragon(snapper, true);
		base.Release(snapper);
		SetStream(null);
		snapper.GetParentObject().Run(delegate(ColorDragonEmotions e)
		{
			e.PlayExpression(ExpressionType.Default, true);
		});
		HermiteSpriteStream[] streams = m_Streams;
		foreach (HermiteSpriteStream hermiteSpriteStream in streams)
		{
			hermiteSpriteStream.Stop();
		}
		snapper.GetParentObject().RunChildsObjectScope(delegate(ColorDragonHeadControl c)
		{
			c.EnableHeadControl(true, GetHashCode().ToString());
		});
		snapper.GetParentObject().Run(delegate(ColorDragonHint h)
		{
			h.StopHint();
		});
	}

	protected void SetStream(Snapper snapper)
	{
		// A null snapper turns the streams off, clears the transforms (which halts FixedUpdate's
		// work) and pauses both sounds.
		if (snapper != null)
		{
			m_Positions = new Vector3[4];
			m_SnaperTransforms = new Transform[4];
			ObjectBase parentObject = snapper.GetParentObject();
			m_SnaperTransforms[0] = m_StreamTransforms[0];
			m_SnaperTransforms[1] = m_StreamTransforms[1];
			m_SnaperTransforms[2] = parentObject.FindInObjectScope("Fire");
			m_SnaperTransforms[3] = parentObject.FindInObjectScope("FireBack");
			HermiteSpriteStream[] streams = m_Streams;
			foreach (HermiteSpriteStream hermiteSpriteStream in streams)
			{
				hermiteSpriteStream.SetEnabled(true);
			}
			PassPositions();
			m_GlugSound.Pause(false);
			m_FuelRunSound.Pause(false);
		}
		else
		{
			HermiteSpriteStream[] streams = m_Streams;
			foreach (HermiteSpriteStream hermiteSpriteStream2 in streams)
			{
				hermiteSpriteStream2.SetEnabled(false);
			}
			m_SnaperTransforms = null;
			m_Positions = null;
			m_GlugSound.Pause(true);
			m_FuelRunSound.Pause(true);
		}
	}

	protected void PassPositions()
	{
		// Reads live positions each time, so the stream follows a dragon that moves.
		for (int i = 0; i < m_Positions.Length; i++)
		{
			m_Positions[i] = m_SnaperTransforms[i].position;
		}
		HermiteSpriteStream[] streams = m_Streams;
		foreach (HermiteSpriteStream hermiteSpriteStream in streams)
		{
			hermiteSpriteStream.SetPositions(m_Positions, m_OutStreamTransform.position);
		}
	}

	protected void FixedUpdate()
	{
		if (m_SnaperTransforms == null)
		{
			return;
		}
		PassPositions();
		Snapper anySnappedSnapper = GetAnySnappedSnapper();
		if (!(anySnappedSnapper != null))
		{
			return;
		}
		float proc = 0f;
		anySnappedSnapper.RunChilds(delegate(ColorDragonFire f)
		{
			proc = f.GetProc();
		});
		// Waits until the fire proc reaches 0.999; with several ColorDragonFire children, the last
		// one visited decides.
		if (!(proc >= 0.999f))
		{
			return;
		}
		anySnappedSnapper.GetParentObject().Run(delegate(CharacterAnimator a)
		{
			a.SetMainAnimation("Idle");
		});
		// Clearing m_SnaperTransforms makes later fixed steps return early, so this finish runs
		// once per fill.
		SetStream(null);
		HermiteSpriteStream[] streams = m_Streams;
		foreach (HermiteSpriteStream hermiteSpriteStream in streams)
		{
			hermiteSpriteStream.Stop();
		}
		anySnappedSnapper.GetParentObject().Run(delegate(ColorDragonEmotions e)
		{
			e.PlayExpression(ExpressionType.Default, true);
		});
		anySnappedSnapper.Run(delegate(CharacterEmotions e)
		{
			e.PlayExpressionDelayed(ExpressionType.Laugh, 1.5f);
		});
	}

	protected void SetPhysicsForDragon(Snapper s, bool e)
	{
		s.RunChildsObjectScope(delegate(PhysicsBody b)
		{
			if (b.GetBodyType() != PhysicsBodyMaskType.None)
			{
				// Only bodies with a real body type are switched, under this holder's hash-code
				// key.
				b.EnableBy(e, GetHashCode().ToString());
			}
		});
	}

	public void TestStream()
	{
		// A preview starts only when no dragon is snapped and no preview is running.
		if (GetAnySnappedSnapper() == null && !m_Testing)
		{
			m_Positions = new Vector3[4];
			m_SnaperTransforms = new Transform[4];
			m_SnaperTransforms[0] = m_StreamTransforms[0];
			m_SnaperTransforms[1] = m_StreamTransforms[1];
			m_SnaperTransforms[2] = m_TestTransforms[0];
			m_SnaperTransforms[3] = m_TestTransforms[1];
			HermiteSpriteStream[] streams = m_Streams;
			foreach (HermiteSpriteStream hermiteSpriteStream in streams)
			{
				hermiteSpriteStream.SetEnabled(true);
			}
			PassPositions();
			m_GlugSound.Pause(false);
			m_FuelRunSound.Pause(false);
			m_Testing = true;
			// StopTest is scheduled by name for two seconds later; Snap can end the preview
			// sooner.
			Invoke("StopTest", 2f);
		}
	}

	protected void StopTest()
	{
		if (m_Testing)
		{
			SetStream(null);
			HermiteSpriteStream[] streams = m_Streams;
			foreach (HermiteSpriteStream hermiteSpriteStream in streams)
			{
				hermiteSpriteStream.Stop();
			}
			m_Testing = false;
		}
	}
}
