/*
 * Grows the holder to full size in 0.3 seconds while the chest is open, and shrinks it to zero
 * over one second when the chest is closed.
 */
using UnityEngine;

public class SkryniosUnlimitedSH : UnlimitedAnySnapperHolder
{
    [SerializeField] protected ChestState m_ChestState;

    public void RefreshObjects()
    {
        bool isChestOpen = m_ChestState.IsOpen();

        float duration = isChestOpen ? 0.3f : 1;

        TweenLocalScale.Begin(gameObject, duration, isChestOpen ? new Vector3(1, 1, 1) : new Vector3());
    }
}
