/*
 * Moves a set of transforms between zero, near and far local offsets. A press pushes them to the
 * far offset, and a release returns them to zero after 0.4 seconds. Loading or disabling resets
 * them to zero at once.
 */
using UnityEngine;
using UnityEngine.Serialization;

#pragma warning disable 0414
#pragma warning disable 0109
#pragma warning disable 0162
#pragma warning disable 0169
#pragma warning disable 0219
#pragma warning disable 1584
#pragma warning disable 1591
#pragma warning disable 1573
public class LineFar : InteractableObject
{
    [SerializeField]
    protected Transform[] m_FarTransforms;
    [SerializeField]
    protected Vector3 m_NearPosition;
    [SerializeField]
    protected Vector3 m_FarPosition;

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        base.ActionDown(mousePosition, index);
        CancelInvoke("SetFarFalse");
        SetFar(FarType.Far);
    }

    public override void ActionUp(Vector3 mousePosition)
    {
        base.ActionUp(mousePosition);
        // A new press within 0.4 seconds cancels this pending return to zero.
        Invoke("SetFarFalse", 0.4f);
    }

    protected void SetFarFalse()
    {
        SetFar(FarType.Zero);
    }

    protected void SetFar(FarType a)
    {
        // Every transform in m_FarTransforms receives the same offset, so they all move together.
        Transform[] farTransforms = m_FarTransforms;
        foreach (Transform transform in farTransforms)
        {
            if (a == FarType.Zero)
            {
                transform.localPosition = Vector3.zero;
            }
            else if (a == FarType.Near)
            {
                transform.localPosition = m_NearPosition;
            }
            else if (a == FarType.Far)
            {
                transform.localPosition = m_FarPosition;
            }
        }
    }

    public override void PostLoad()
    {
        base.PostLoad();
        SetFar(FarType.Zero);
    }

    protected virtual void OnDisable()
    {
        SetFar(FarType.Zero);
    }
}
