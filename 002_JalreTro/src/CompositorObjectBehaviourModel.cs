/*
 * Behaviour model for compositor objects. It maps event keys to placement model types and tracks
 * drag and snap state. All instances share one static default table until Add, which copies it
 * first, so a subclass changes only its own table. A change from Drag to Snap plays the snap
 * sound.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CompositorObjectBehaviourModel : BehaviourModelBase
{
	/// <summary>
	/// Built once by the static constructor; instances point at it until they Add.
	/// </summary>
	protected static Dictionary<string, Type> m_DefaultDynamicModels;

	protected Compositor m_Compositor;

	protected CompositorObjectBehaviourModelState m_State;

	/// <summary>
	/// Read through MustIdleAnimationAfterSnap.
	/// </summary>
	[SerializeField]
	protected bool m_RunIdleAnimationAfterSnap = true;

	static CompositorObjectBehaviourModel()
	{
		Dictionary<string, Type> dictionary = new Dictionary<string, Type>();
		dictionary.Add("InputDown", typeof(CompositorObjectDraggingPlacementModel));
		dictionary.Add("PostDrag", typeof(CompositorPostDragPlacementModel));
		dictionary.Add("MountSnap", typeof(StandardMountSnapPlacementModel));
		dictionary.Add("Snap", typeof(StandardSnapPlacementModel));
		dictionary.Add("SnapJumpIn", typeof(StandardSnapJumpyInPlacementModel));
		dictionary.Add("UnMountForced", typeof(StandardForcedUnmountPlacementModel));
		dictionary.Add("IdleAfterSnap", typeof(CompositorObjectIdleAfterSnapPlacementModel));
		dictionary.Add("ShrinkDestroy", typeof(StandardMoveShrinkDestroyPlacementModel));
		m_DefaultDynamicModels = dictionary;
	}

	public CompositorObjectBehaviourModel()
	{
		m_Creators = m_DefaultDynamicModels;
	}

	public override void Add(string key, Type t, PlacementModelBaseParams prm = null)
	{
		if (m_Creators == m_DefaultDynamicModels)
		{
			// Copies on the first Add; later Adds go into the same copy.
			m_Creators = new Dictionary<string, Type>(m_DefaultDynamicModels);
		}
		base.Add(key, t, prm);
	}

	public void SetCompositor(Compositor c)
	{
		m_Compositor = c;
	}

	public Compositor GetCompositor()
	{
		return m_Compositor;
	}

	public bool MustIdleAnimationAfterSnap()
	{
		return m_RunIdleAnimationAfterSnap;
	}

	public void SetBehaviourState(CompositorObjectBehaviourModelState state)
	{
		CompositorObjectBehaviourModelState state2 = m_State;
		m_State = state;
		// The sound plays only on a Drag-to-Snap change; setting Snap again, or from any other
		// state, is silent.
		if (state2 == CompositorObjectBehaviourModelState.Drag && m_State == CompositorObjectBehaviourModelState.Snap)
		{
			SoundManager.Instance.CreateAudio(CastleSounds.Snap, 0f, false, base.transform);
		}
	}

	public CompositorObjectBehaviourModelState GetBehaviourState()
	{
		return m_State;
	}
}
