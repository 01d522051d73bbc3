/*
 * Holds one Coroutine handle and has no behaviour of its own.
 */
using UnityEngine;

public class AnimationLayerEntity
{
	public Coroutine m_Coroutine;
}
