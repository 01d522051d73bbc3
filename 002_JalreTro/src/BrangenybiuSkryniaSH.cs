/*
 * Scales the chest's snap points up in 0.3 s when the chest is open, or down to nothing in 1 s
 * when it is closed.
 */
using UnityEngine;

public class BrangenybiuSkryniaSH : SnapperHolder
{
    [SerializeField]
    protected ChestState m_ChestState;

    public void RefreshObjects()
    {
        bool open = m_ChestState.IsOpen();

        float time = open ? 0.3f : 1f;

        foreach (Transform t in m_SnapTransforms)
        {
            TweenLocalScale.Begin(t.gameObject, time, (open ? Vector3.one : Vector3.zero));
        }
    }
}
