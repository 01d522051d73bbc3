/*
 * While the chest is open, shows only the most recently filled snap slot of the music box. Every
 * other stored instrument is shrunk, lowered and has its colliders disabled. Each snap, release,
 * applied state and chest toggle reruns ReShowInstrument, which reads the chest state and the
 * snapped list fresh every time.
 */
using System.Collections.Generic;
using UnityEngine;

public class MusicBoxSnapperHolder : SnapperHolder
{
	[SerializeField]
	protected ChestState m_ChestState;
	[SerializeField]
	protected Transform m_Down;
	[SerializeField]
	protected Transform m_Up;

	public override void Snap(Snapper snapper)
	{
		base.Snap(snapper);
		ReShowInstrument();
	}

	public override void Release(Snapper snapper)
	{
		base.Release(snapper);
		ReShowInstrument();
	}

	public void ReShowInstrument()
	{
		List<Snapper> snappedSnappers = GetSnappedSnappers();

		// int.MinValue matches no slot, so a closed chest hides every instrument.
		int lastSnappedIndex = int.MinValue;
		if (m_ChestState.IsOpen())
		{
			lastSnappedIndex = GetLastSnappedIndex();
		}

		for (int i = snappedSnappers.Count - 1; i >= 0; i--)
		{
			Transform trans = m_SnapTransforms[i];

			if (i != lastSnappedIndex && snappedSnappers[i] != null)
			{
				// move instrument down
				TweenLocalScale.Begin(trans.gameObject, 0.5f, Vector3.zero);
				TweenPosition.Begin(trans.gameObject, 0.5f, new Vector3(trans.localPosition.x, -0.3f, trans.localPosition.z), trans.localPosition);

				// disable instrument collider
				AdvancedMonoBehaviour.StaticRunChilds<PhysicsBody>(trans, (PhysicsBody b) =>
				{
					// The same GetHashCode key is used when the collider is enabled again below.
					b.EnableBy(false, GetHashCode().ToString());
				});
			}
			
			// Empty slots jump at once to full scale at the raised height, ready for the next
			// instrument.
			if (snappedSnappers[i] == null)
			{
				trans.localScale = Vector3.one;
				trans.localPosition = new Vector3(trans.localPosition.x, 0.3f, trans.localPosition.z);
			}
		}

		if (lastSnappedIndex >= 0 && lastSnappedIndex < snappedSnappers.Count && snappedSnappers[lastSnappedIndex] != null)
		{
			// The transform grown and raised here is the parent of the snapper's parent object,
			// and its physics bodies are refreshed only once the rise finishes.
			Transform trans = snappedSnappers[lastSnappedIndex].GetParentObject().transform.parent;

			TweenLocalScale.Begin(trans.gameObject, 0.5f, Vector3.one);
			TweenPosition.Begin(trans.gameObject, 0.5f, new Vector3(trans.localPosition.x, 0.3f, trans.localPosition.z), trans.localPosition, () =>
			{
				AdvancedMonoBehaviour.StaticRunChilds<PhysicsBody>(trans, (PhysicsBody b) =>
				{
					b.Refresh();
				});
			});

			// enable instrument collider
			AdvancedMonoBehaviour.StaticRunChilds<PhysicsBody>(trans, (PhysicsBody b) =>
			{
				b.EnableBy(true,GetHashCode().ToString());
			});
		}
	}

	protected int GetLastSnappedIndex()
	{
		List<Snapper> snappedSnappers = GetSnappedSnappers();
		for (int i = snappedSnappers.Count - 1; i >= 0; i--)
		{
			if (snappedSnappers[i] != null)
			{
				return i;
			}
		}

		// Returns int.MinValue when no slot is filled, the same value ReShowInstrument uses for a
		// closed chest.
		return int.MinValue;
	}

	public override string GetSnapperHolderTransformName()
	{
		return "SHTransMusicBox";
	}

	public override void ApplyState(StateMicroSaveData data)
	{
		base.ApplyState(data);
		ReShowInstrument();
	}
}
