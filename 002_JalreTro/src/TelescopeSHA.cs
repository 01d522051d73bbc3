/*
 * A telescope holder that toggles between two states, with a sound, on each click while empty.
 * When a character snaps in, it closes the telescope if it is open and shows the eye. Every frame
 * it then offsets the snap points by the eye-to-snapper vector, so the character's right or single
 * eye lands on the holder's anchor instead of the snapper origin.
 */
using UnityEngine;

public class TelescopeSHA : SnapperHolderAnimation
{
	[SerializeField]
	protected Simple2StatesObject m_Animation;

	[SerializeField]
	protected GameObject m_Eye;

	[SerializeField]
	protected SoundType m_Sound;

	[SerializeField]
	protected Transform m_EyePosition;

	protected Snapper m_Snapper;

	protected Vector3 m_StartSHPos;

	public override void Start()
	{
		base.Start();

		// The first snap point's depth is kept, so realigning only moves x and y.
		m_StartSHPos = m_SnapTransforms[0].localPosition;
	}

	public override void Snap(Snapper snapper)
	{
		m_Snapper = snapper;

		// Alignment runs before the base snap so the offset is already in place when snapping
		// happens.
		CentrizeEye();

		base.Snap(snapper);
	}

	protected override void SnapSilent(Snapper snapper)
	{
		m_Snapper = snapper;

		if (m_Animation.IsOn())
		{
			m_Animation.SetOn(false);
			SoundManager.Instance.CreateAudio(m_Sound.m_SoundEnum, 0.0f, false, gameObject.transform);
		} 

		m_Eye.SetActive(true);

		base.SnapSilent(snapper);
	}

	public override void Release(Snapper snapper)
	{
		base.Release(snapper);

		m_Eye.SetActive(false);
		m_Snapper = null;
	}

	public override void ResetState()
	{
		base.ResetState();

		m_Eye.SetActive(false);
		m_Snapper = null;
	}

	public override void ActionDown(Vector3 mousePosition, int index)
	{
		base.ActionDown(mousePosition, index);

		if (GetAnySnappedSnapper() == null)
		{
			m_Animation.SetOn(!m_Animation.IsOn());
			SoundManager.Instance.CreateAudio(m_Sound.m_SoundEnum, 0.0f, false, gameObject.transform);
		}
	}

	protected void Update()
	{
		CentrizeEye();
	}

	protected void CentrizeEye()
	{
		if (m_Snapper != null)
		{
			EyesMarker rightEye = null, centerEye = null;

			m_Snapper.RunChilds((EyesMarker m) =>
			{
				if (m.Name == EyesMarkerType.Right)
					rightEye = m;
				if (m.Name == EyesMarkerType.SingleEye)
					centerEye = m;
			});

			// A character with no right eye falls back to its single eye; with neither, the snap
			// points stay where they are.
			if (rightEye == null)
				rightEye = centerEye;

			if (rightEye != null)
			{
				Vector2 eyePos = rightEye.transform.position;
				// Example: a snapper at (5, 2) with its eye at (5.5, 2.3) gives a local offset of
				// (-0.5, -0.3).
				Vector2 sPos = (Vector2)m_Snapper.transform.position - eyePos;

				foreach (Transform st in m_SnapTransforms)
				{
					st.localPosition = new Vector3(sPos.x, sPos.y, m_StartSHPos.z);
				}
			}
		}
	}
}
