/*
 * A holder with a fixed row of visible slots and an unbounded hidden stack. Filling the last free
 * slot shrinks slot 0's contents into m_StackTranform. RestoreQueue then packs occupied slots to
 * the front and pulls stacked items back into slot 0 with a grow tween, keeping one slot free.
 * Stacked items have physics disabled under a key built from this holder's hash code. m_ScaleOuts
 * and m_ScaleIns track running tweens so FinishScalers can complete them before saving, resetting
 * or disabling.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class UnlimitedSnapperHolder : SnapperHolder
{
    [SerializeField]
    protected int m_VisibleCount;
    [SerializeField]
    protected float m_Step;
    [SerializeField]
    protected Transform m_StackTranform;

    protected override void Init()
    {
        base.Init();
        // Clones the last slot until there are m_VisibleCount slots, each one m_Step further along
        // negative local z. For example, two slots with m_VisibleCount 4 add slots "_2" and "_3".
        for (int i = m_SnapTransforms.Count; i < m_VisibleCount; ++i)
        {
            Transform t = Instantiate(m_SnapTransforms[m_SnapTransforms.Count - 1]);
            t.name = m_SnapTransforms[0].name + "_" + i;
            t.parent = m_SnapTransforms[m_SnapTransforms.Count - 1].parent;
            Vector3 p = m_SnapTransforms[m_SnapTransforms.Count - 1].localPosition;
            p.z -= m_Step;
            t.localPosition = p;
            m_SnapTransforms.Add(t);
        }
    }

    protected override void SnapSilent(Snapper snapper)
    {
        base.SnapSilent(snapper);

        // With no empty slot left, slot 0's contents move into a temporary ScaleOut wrapper under
        // the stack, lose physics, and shrink to zero over 0.5 seconds.
        if (GetFreeSpotIndex() == -1)
        {
            GameObject s = new GameObject();
            s.name = "ScaleOut";
            s.transform.parent = m_StackTranform;
            MoveChildTransforms(s.transform, m_SnapTransforms[0]);
            GameObjectHelper.SetLocalPositionZet(s.transform, 0);
            AdvancedMonoBehaviour.StaticRunChilds(m_StackTranform, (PhysicsBody b) => b.EnableBy(false, this.GetHashCode().ToString()));
            TweenAdaptive.Begin(s).Stop().LocalPosition(Vector3.zero, 0.5f).LocalScale(Vector3.zero, 0.5f, true).FinishMethod(ScaleOutFinished).Go();
            m_ScaleOuts.Add(s);
            // Slot 0 is now empty, so compaction shifts the rest forward and leaves the last slot
            // free.
            RestoreQueue();
        }
    }

    public override void ForcedRelease(Snapper snapper)
    {
        AdvancedMonoBehaviour.StaticRunChilds(snapper.GetParentObject().transform, (PhysicsBody b) => b.EnableBy(true, this.GetHashCode().ToString()));
        m_ScaleOuts.Remove(snapper.GetParentObject().gameObject);
        m_ScaleIns.Remove(snapper.GetParentObject().gameObject);
        base.ForcedRelease(snapper);
    }

    public override void Release(Snapper snapper)
    {
        base.Release(snapper);
        RestoreQueue();
    }

    /// <summary>
    /// Wrappers shrunk below magnitude 0.05 hand their children to the stack at zero scale and are
    /// destroyed. The loop runs backwards because it removes entries.
    /// </summary>
    protected void ScaleOutFinished()
    {
        for (int i = m_ScaleOuts.Count - 1; i >= 0; --i)
        {
            if (m_ScaleOuts[i].transform.localScale.magnitude < 0.05f)
            {
                foreach (var c in GameObjectHelper.GetChildTransforms(m_ScaleOuts[i]))
                {
                    c.localScale = Vector3.zero;
                    c.parent = m_StackTranform;
                }

                Object.DestroyImmediate(m_ScaleOuts[i]);
                m_ScaleOuts.RemoveAt(i);
            }
        }
    }

    protected List<GameObject> m_ScaleOuts = new List<GameObject>();
    protected List<GameObject> m_ScaleIns = new List<GameObject>();

    /// <summary>
    /// Gives destination the source's local position, rotation and scale but keeps its own z, then
    /// reparents every source child onto it.
    /// </summary>
    protected void MoveChildTransforms(Transform destination, Transform source)
    {
        float z = destination.localPosition.z;
        destination.localPosition = source.localPosition;
        destination.localRotation = source.localRotation;
        destination.localScale = source.localScale;
        foreach (var c in GameObjectHelper.GetChildTransforms(source))
        {
            c.parent = destination;
        }
        GameObjectHelper.SetLocalPositionZet(destination, z);
    }

    protected void OnDisable()
    {
        FinishScalers();
    }

    /// <summary>
    /// Jumps every running tween to its end scale and runs both finish handlers, so saved or reset
    /// state never holds a half-scaled item.
    /// </summary>
    protected void FinishScalers()
    {
        foreach (var e in m_ScaleOuts)
        {
            TweenAdaptive.Begin(e).Stop();
            e.transform.localScale = Vector3.zero;
        }
        ScaleOutFinished();
        foreach (var e in m_ScaleIns)
        {
            TweenAdaptive.Begin(e).Stop();
            e.transform.localScale = Vector3.one;
        }
        ScaleInFinished();
    }

    public override void PreSave()
    {
        base.PreSave();
        FinishScalers();
    }

    public override void ResetState()
    {
        base.ResetState();
        FinishScalers();
    }

    /// <summary>
    /// Stacked items sit under m_StackTranform, outside every slot, which the base PostLoad never
    /// visits, so each is re-registered silently here.
    /// </summary>
    public override void PostLoad()
    {
        base.PostLoad();

        foreach (var e in GameObjectHelper.GetChildTransforms(m_StackTranform))
        {
            e.GetComponent<Snapper>().OnSnappedSilent(this);
        }

        RestoreQueue();
        AdvancedMonoBehaviour.StaticRunChilds(m_StackTranform, (PhysicsBody b) => b.EnableBy(false, this.GetHashCode().ToString()));
    }

    /// <summary>
    /// The first pass packs occupied slots to the front in order. For example, [A, empty, B, empty]
    /// becomes [A, B, empty, empty] with c = 2.
    /// </summary>
    protected void RestoreQueue()
    {
        int c = 0;
        for (int i = 0; i < m_SnapTransforms.Count; ++i)
        {
            bool t = GameObjectHelper.GetChildTransforms(m_SnapTransforms[i]).Length > 0;
            if (t && (c != i))
            {
                MoveChildTransforms(m_SnapTransforms[c], m_SnapTransforms[i]);
            }
            if (t)
            {
                c++;
            }
        }

        int count = m_SnapTransforms.Count;
        // Pulls stacked items while fewer than count - 1 slots are filled, so one slot stays free.
        // With four slots and c = 2, one item is pulled.
        while (c < (count - 1))
        {
            var s = GameObjectHelper.GetChildTransforms(m_StackTranform).ToList();

            for (int i = s.Count - 1; i >= 0; --i)
            {
                // Only children with a Snapper count, which skips ScaleOut wrappers that are still
                // shrinking.
                if (s[i].GetComponent<Snapper>() == null)
                {
                    s.RemoveAt(i);
                }
            }

            if (s.Count == 0)
            {
                break;
            }

            // Takes the stack's last child, and each filled slot shifts one place back so it can
            // enter at slot 0.
            Transform o = s[s.Count - 1];

            for (int i = c; i > 0; --i)
            {
                MoveChildTransforms(m_SnapTransforms[i], m_SnapTransforms[i - 1]);
            }

            RestoreObjectFromStack(o, m_SnapTransforms[0]);
            c++;
        }
    }

    /// <summary>
    /// Parents the item under the slot and tweens it over 0.5 seconds to its snap rotation,
    /// position and full scale.
    /// </summary>
    protected virtual void RestoreObjectFromStack(Transform source, Transform destination)
    {
        source.parent = destination;
        Snapper s = source.GetComponent<Snapper>();
        Vector3 p = s.GetPositionOffset(this);
        Vector3 r = s.GetRotationOffset(this);

        TweenAdaptive.Begin(source.gameObject).Stop().LocalRotation(r, 0.5f).LocalPosition(p, 0.5f)
            .LocalScale(Vector3.one, 0.5f, true).FinishMethod(ScaleInFinished).Go();
        m_ScaleIns.Add(source.gameObject);
    }

    /// <summary>
    /// Items whose scale magnitude exceeds 0.95 are set exactly to their offsets and unit scale,
    /// and get their physics back under the same key.
    /// </summary>
    protected void ScaleInFinished()
    {
        for (int i = m_ScaleIns.Count - 1; i >= 0; --i)
        {
            if (m_ScaleIns[i].transform.localScale.magnitude > 0.95f)
            {
                Snapper s = m_ScaleIns[i].GetComponent<Snapper>();
                m_ScaleIns[i].transform.localPosition = s.GetPositionOffset(this);
                m_ScaleIns[i].transform.localEulerAngles = s.GetRotationOffset(this);
                m_ScaleIns[i].transform.localScale = Vector3.one;
                AdvancedMonoBehaviour.StaticRunChilds(m_ScaleIns[i].transform, (PhysicsBody b) => b.EnableBy(true, this.GetHashCode().ToString()));
                m_ScaleIns.RemoveAt(i);
            }
        }
    }
}
