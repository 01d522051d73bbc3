/*
 * Scoreboard for the two gates. AddGoal raises one side's score until either side reaches a random
 * maximum, and each score is shown by activating the one child of a number array whose index
 * equals the score. A goal first shows the previous number while that side's animation plays; the
 * end callback, registered in Init, then swaps in the new number with particles and sound.
 * Reaching the maximum asks m_Creator for a cup. A finished match is cleared when state is saved,
 * and loaded state keeps the maximum above both scores.
 */
using UnityEngine;

public class PandoraBallNumberTable : InteractableObject
{
	[SerializeField] protected Transform[] m_LeftNumbers;
	[SerializeField] protected OptiTwoStateAnimationController m_LeftAnimation;
	[SerializeField] protected Transform m_LeftParticles;
	[SerializeField] protected Transform m_LeftHub;
	[SerializeField] protected Transform m_LeftNet;

	[SerializeField] protected Transform[] m_RightNumbers;
	[SerializeField] protected OptiTwoStateAnimationController m_RightAnimation;
	[SerializeField] protected Transform m_RightParticles;
	[SerializeField] protected Transform m_RightHub;
	[SerializeField] protected Transform m_RightNet;
	
	[SerializeField] protected Transform m_Spectators;
	[SerializeField] protected PandoraCupInstanceCreator m_Creator;

	protected int m_PrevResultLeft;
	protected int m_PrevResultRight;
	protected int m_ResultLeft;
	protected int m_ResultRight;
	/// <summary>
	/// Score that ends a match; RandomizeMaximum draws it from 2 to 6.
	/// </summary>
	protected int m_Maximum;

	/// <summary>
	/// The callbacks are registered before any goal, so every number animation ends in LeftEnd or
	/// RightEnd.
	/// </summary>
	protected override void Init() {
		m_LeftAnimation.SetAnimationEndMethod(LeftEnd);
		m_RightAnimation.SetAnimationEndMethod(RightEnd);
		if (m_Maximum == 0) RandomizeMaximum();
		
		for (int i = 0; i < m_LeftNumbers.Length; i++) {
			// A score of 0 shows the first child; a score past the end of the array shows none.
			m_LeftNumbers[i].gameObject.SetActive(i == m_ResultLeft);
		}
		
		for (int i = 0; i < m_RightNumbers.Length; i++) {
			m_RightNumbers[i].gameObject.SetActive(i == m_ResultRight);
		}
	}

	public void AddGoal(bool right) {
		// No goal counts once either side has reached the maximum, until ClearResult resets both
		// scores.
		if (m_ResultRight != m_Maximum && m_ResultLeft != m_Maximum) {
			if (right) {
				if (m_ResultRight < m_Maximum) {
					m_PrevResultRight = m_ResultRight;
					m_ResultRight += 1;
					Goal(true);
					// The goal that reaches the maximum requests a cup before the goal effect
					// plays.
					if (m_ResultRight == m_Maximum) {
						m_Creator.CreateCupIfPossible();
					}
					m_Creator.PlayGoal(true);
				}
			} else {
				if (m_ResultLeft < m_Maximum) {
					m_PrevResultLeft = m_ResultLeft;
					m_ResultLeft += 1;
					Goal(false);
					if (m_ResultLeft == m_Maximum) {
						m_Creator.CreateCupIfPossible();
					}
					m_Creator.PlayGoal(false);
				}
			}
		}
	}

	/// <summary>
	/// Plays the goal effects: sound, the previous number with its animation, Wow faces and raised
	/// hands for spectators, Mad faces after 0.5 s under the chosen side's hub, and a restarted net
	/// animation.
	/// </summary>
	protected void Goal(bool right) {
		SoundManager.Instance.CreateAudio(PandoraSounds.NumberTable, 0f, false, transform, true);

		if (right) {
			SetNumberAnimation(m_RightNumbers, m_RightAnimation, m_PrevResultRight, false);
		} else {
			SetNumberAnimation(m_LeftNumbers, m_LeftAnimation, m_PrevResultLeft, false);
		}
		
		AdvancedMonoBehaviour.StaticRunChilds<CharacterEmotions>(m_Spectators, e => {
			// Each spectator reacts after its own random delay of 1 to 3 seconds.
			e.PlayExpressionDelayed(ExpressionType.Wow, Random.Range(1f, 3f), false, false);
		});
		AdvancedMonoBehaviour.StaticRunChilds<SpectatorsChairSH>(m_Spectators, sh => {
			sh.HandsOn();
		});
		
		SoundManager.Instance.CreateAudio(PandoraSounds.Goal, 0f, false, transform, true);
		
		foreach (Transform t in GameObjectHelper.GetChildTransforms(right ? m_RightHub : m_LeftHub)) {
			AdvancedMonoBehaviour.StaticRun<CharacterEmotions>(t, e => {
				e.PlayExpressionDelayed(ExpressionType.Mad, 0.5f, false, false);
			});
		}
		AdvancedMonoBehaviour.StaticRunChilds<Animation>(right ? m_RightNet : m_LeftNet, a => {
			// Calling Stop before Play restarts a net animation that is still running.
			a.Stop();
			a.Play();
		});
	}

	/// <summary>
	/// Shows the number at index result; unless silent, the animation runs, and its end callback
	/// later shows the current score.
	/// </summary>
	protected void SetNumberAnimation(Transform[] numbers, OptiTwoStateAnimationController animation, int result, bool silent) {
		for (int i = 0; i < numbers.Length; i++) {
			numbers[i].gameObject.SetActive(i == result);
		}
		
		if (!silent) {
			animation.Play(false, true);
			animation.Play(true);
		}
	}

	protected void LeftEnd(bool d) {
		for (int i = 0; i < m_LeftNumbers.Length; i++) {
			m_LeftNumbers[i].gameObject.SetActive(i == m_ResultLeft);
		}

		ParticleManager.CreateEffect(ParticleType.ClothesWear, Vector3.zero, m_LeftParticles, 2f);
		SoundManager.Instance.CreateAudio(PickSounds.Treasure, 0f, false, transform, true);
	}

	protected void RightEnd(bool d) {
		for (int i = 0; i < m_RightNumbers.Length; i++) {
			m_RightNumbers[i].gameObject.SetActive(i == m_ResultRight);
		}

		ParticleManager.CreateEffect(ParticleType.ClothesWear, Vector3.zero, m_RightParticles, 2f);
		SoundManager.Instance.CreateAudio(PickSounds.Treasure, 0f, false, transform, true);
	}

	/// <summary>
	/// Resets both scores to 0 and draws a new maximum. A side already at 0 is left alone, and the
	/// sound plays only when not silent and some score was non-zero.
	/// </summary>
	public void ClearResult(bool silent) {
		if (!silent) {
			if (m_ResultRight != 0 || m_ResultLeft != 0) {
				SoundManager.Instance.CreateAudio(PandoraSounds.NumberTable, 0f, false, transform, true);
			}
		}
		
		if (m_ResultRight != 0) {
			m_PrevResultRight = m_ResultRight;
			m_ResultRight = 0;
			SetNumberAnimation(m_RightNumbers, m_RightAnimation, silent ? 0 : m_PrevResultRight, silent);
		}
		if (m_ResultLeft != 0) {
			m_PrevResultLeft = m_ResultLeft;
			m_ResultLeft = 0;
			SetNumberAnimation(m_LeftNumbers, m_LeftAnimation, silent ? 0 : m_PrevResultLeft, silent);
		}

		RandomizeMaximum();
	}

	public override StateMicroSaveData GetState() {
		// A finished match is cleared before saving, so a reload starts a fresh match.
		if (m_ResultLeft == m_Maximum || m_ResultRight == m_Maximum) {
			ClearResult(true);
		}
		return new DoubleIntMicroSaveData { Value1 = m_ResultLeft, Value2 = m_ResultRight };
	}

	/// <summary>
	/// Restores both scores without animation and sets each previous score equal to the current
	/// one.
	/// </summary>
	public override void ApplyState(StateMicroSaveData data) {
		DoubleIntMicroSaveData d = (DoubleIntMicroSaveData) data;
		m_PrevResultLeft = m_ResultLeft = d.Value1;
		m_PrevResultRight = m_ResultRight = d.Value2;

		SetNumberAnimation(m_RightNumbers, m_RightAnimation, m_PrevResultRight, true);
		SetNumberAnimation(m_LeftNumbers, m_LeftAnimation, m_PrevResultLeft, true);

		RandomizeMaximum();
		
		// Keeps the maximum above both loaded scores. A loaded 5 with a drawn maximum of 3 raises
		// it to 6, while a loaded 9 makes it 10, which clears the table.
		m_Maximum = Mathf.Max(m_Maximum, m_ResultLeft + 1);
		m_Maximum = Mathf.Max(m_Maximum, m_ResultRight + 1);
		if (m_Maximum > 9) {
			ClearResult(true);
		}
	}

	protected void RandomizeMaximum() {
		// Integer Random.Range excludes the upper bound, so the maximum is 2 to 6.
		m_Maximum = Random.Range(2, 7);
	}
}
