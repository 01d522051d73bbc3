/*
 * A base holder that owns a list of slot transforms and treats a Snapper parented under a slot as
 * attached to it, so occupancy is read from the scene hierarchy rather than stored. CanSnap gates
 * attachment and GetFreeSpotIndex chooses the slot. Snap or FastSnap then hand that slot to the
 * Snapper's OnSnapped or OnFastSnapped and call the SnapSilent hook that subclasses extend.
 * Release and its forced variants detach through OnReleased, and PostLoad rebuilds attachments
 * silently after loading.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class SnapperHolder : InteractableObjectWithParameters
{
    [SerializeField]
    protected List<Transform> m_SnapTransforms;

    [SerializeField]
    protected string m_SnapTransformName;

    [SerializeField]
    protected SnapperHolder[] m_ConcurentSnapperHolders;

    [SerializeField]
    protected bool m_SnapToClosest = true;

    public void SetSnapTransforms(List<Transform> l)
    {
        m_SnapTransforms = l;
    }

    /// <summary>
    /// Any failed check returns false at once. The slot test passes no snapper, so it only asks
    /// whether some slot is empty.
    /// </summary>
    public virtual bool CanSnap(Snapper snapper)
    {
        if (!snapper.CanBeSnapped(this))
        {
            return false;
        }

        if (snapper.GetSnapperHolder() != null)
        {
            return false;
        }

        if (!CanSnapOnlyObjectTest(snapper))
        {
            return false;
        }

        if (GetFreeSpotIndex(null) == -1)
        {
            return false;
        }


        if (GetParentObject() == null)
        {
            Debug.Log(this + " " + name);
        }
        if (snapper.GetParentObject() == null)
        {
            Debug.Log(snapper);
        }

        // Refuses when this holder is part of the item's own hierarchy, which would mean parenting
        // the item under one of its descendants.
        if (GetParentObject().transform.IsChildOf(snapper.GetParentObject().transform))
        {
            return false;
        }

        // Holders listed as concurrent share the space, so any one of them holding an item blocks
        // this one.
        foreach (var h in m_ConcurentSnapperHolders)
        {
            if (h.GetAnySnappedSnapper() != null)
            {
                return false;
            }
        }
                     
        // Likewise, any other SnapperHolder reached through Run on this object that already holds
        // an item blocks snapping here.
        var holded = false;
        this.Run((SnapperHolder s) =>
        {
            if (s != this && s.GetAnySnappedSnapper() != null)
            {
                holded = true;
            }
        });
             
        if (holded)
        {
            return false;
        }
        


        return true;
    }

    /// <summary>
    /// Default type test: the item passes if its tag is in m_SnapTags, or if its name, after
    /// TruncateId, is in m_SnapNames.
    /// </summary>
    protected virtual bool CanSnapOnlyObjectTest(Snapper snapper)
    {
        return Parameters().m_SnapTags.Contains(snapper.tag) || Parameters().m_SnapNames.Contains(RegistratorNamesAndIds.TruncateId(snapper.name));
    }

    /// <summary>
    /// Returns an empty slot's index, or -1 when every slot is full. With m_SnapToClosest and a
    /// given snapper, it picks the empty slot nearest in x and y. For example, a snapper at (0,0)
    /// with empty slot 1 at (3,0) and slot 2 at (1,0) gets 2. Otherwise it returns the first empty
    /// slot.
    /// </summary>
    public virtual int GetFreeSpotIndex(Snapper snapper = null)
    {
        int r = -1;
        List<Snapper> snapped = GetSnappedSnappers();
        if (m_SnapToClosest && snapper != null)
        {
            Vector2 p = snapper.transform.position;
            float minDistance = float.MaxValue;
            for (int i = 0; i < snapped.Count; ++i)
            {
                if (snapped[i] == null)
                {
                    float d = Vector2.Distance(p, m_SnapTransforms[i].position);
                    if (d < minDistance)
                    {
                        r = i;
                        minDistance = d;
                    }
                }
            }
        }
        else
        {
            for (int i = 0; i < snapped.Count; ++i)
            {
                if (snapped[i] == null)
                {
                    r = i;
                    break;
                }
            }            
        }
        return r;
    }

    public virtual void PlayEffects(Snapper snapper)
    {
        PlayDefaultSound(snapper.transform);
        PlayDefaultParticles(snapper.transform);
    }

    protected virtual AudioElement PlayDefaultSound(Transform snapper = null)
    {
        if (!Parameters().m_SnapSound.IsNull())
        {
            return SoundManager.Instance.CreateAudio(Parameters().m_SnapSound.m_SoundEnum, 0, false, transform);
        }
        return null;
    }

    protected virtual GameObject PlayDefaultParticles(Transform snapper)
    {
        if (Parameters().m_Effect != EffectNames.None)
        {
            return ParticleManager.CreateEffect(Parameters().m_Effect, snapper.position - Vector3.forward);
        }

        return null;
    }

    public virtual void Release(Snapper snapper)
    {
        snapper.OnReleased(this);
    }

    /// <summary>
    /// Releases the item, then unlocks its behaviour model and gives it a PostDrag placement at its
    /// current position.
    /// </summary>
    public virtual void ForcedRelease(Snapper snapper)
    {
        Release(snapper);
        snapper.GetParentObject().Run((BehaviourModelBase m) =>
        {
            m.UnLockForced();
            m.CreatePlacementModel("PostDrag", string.Empty,
                new StandardForcedUnmountPlacementModelParams(snapper.GetParentObject().transform.position));
        });
    }

    public virtual Transform GetSnapTransform(int index)
    {
        return m_SnapTransforms[index];
    }

    public List<Transform> GetSnapTransforms()
    {
        return m_SnapTransforms;
    }

    /// <summary>
    /// An out-of-range index, including -1 from a full holder, is logged and reported, and the snap
    /// is skipped.
    /// </summary>
    public virtual void Snap(Snapper snapper)
    {
        int index = GetFreeSpotIndex(snapper);

        if (index < 0 || index >= m_SnapTransforms.Count)
        {
            Debug.Log("SnapperHolder. Snap index " + index + " " + name + " " + snapper.name);
            AnalyticsManager.LogException(new System.Exception("HIDDEN. SnapperHolder. Snap index " + index), "Name " + name + " " + snapper.name);
            return;
        }

        snapper.OnSnapped(this, m_SnapTransforms[index]);

        SnapSilent(snapper);
    }

    /// <summary>
    /// Same as Snap, but goes through OnFastSnapped without effects and finishes every behaviour
    /// model at once, so the item lands without a transition.
    /// </summary>
    public virtual void FastSnap(Snapper snapper)
    {
        int index = GetFreeSpotIndex(snapper);

        if (index < 0 || index >= m_SnapTransforms.Count)
        {
            Debug.Log("SnapperHolder. FastSnap index " + index + " " + name + " " + snapper.name);
            AnalyticsManager.LogException(new System.Exception("HIDDEN. SnapperHolder. FastSnap index " + index), "Name " + name + " " + snapper.name);
            return;
        }

        snapper.OnFastSnapped(this, m_SnapTransforms[index], false);
        SnapSilent(snapper);
        snapper.GetParentObject().RunChilds((BehaviourModelBase b) => b.InstantFinalization());
    }

    /// <summary>
    /// A hook run after every attachment, including the silent ones from PostLoad; subclasses set
    /// per-item state here.
    /// </summary>
    protected virtual void SnapSilent(Snapper snapper)
    {
    }

    public DataSnapperHolder Parameters()
    {
        return this.GetConvertedParameters<DataSnapperHolder>();
    }


    /// <summary>
    /// Re-attaches each loaded occupant through OnSnappedSilent and SnapSilent, so subclass state
    /// is rebuilt without sounds or particles. Each Snapper then finishes its own PostLoad.
    /// </summary>
    public override void PostLoad()
    {
        List<Snapper> snappers = GetSnappedSnappers();

        for (int i = snappers.Count - 1; i >= 0; --i)
        {
            if(snappers[i] != null)
            {
                var snapper = snappers[i].GetComponent<Snapper>();

                snapper.OnSnappedSilent(this);
                SnapSilent(snapper);
                snapper.PostLoad();
            }
        }
    }

    /// <summary>
    /// Builds one entry per slot, in slot order: the first child carrying a Snapper, or null.
    /// Indexes therefore match m_SnapTransforms, and GetFreeSpotIndex relies on that.
    /// </summary>
    public List<Snapper> GetSnappedSnappers()
    {
        List<Snapper> r = new List<Snapper>();
        foreach (var s in m_SnapTransforms)
        {
            Snapper ss = null;
            Transform[] cs = GameObjectHelper.GetChildTransforms(s);
            if (cs == null)
            {
                Debug.Log(name + " " + GetParentObject().name);
            }
            else
            { 
                foreach (var c in cs)
                {
                    ss = c.GetComponent<Snapper>();
                    if (ss != null)
                    {
                        break;
                    }
                }
            }

            r.Add(ss);
        }

        return r;
    }

    /// <summary>
    /// Returns the Snapper component of the first child of the first slot that has any child, or
    /// null when every slot is empty.
    /// </summary>
    public Snapper GetAnySnappedSnapper()
    {
        foreach (var s in m_SnapTransforms)
        {
            var c = GameObjectHelper.GetChildTransforms(s);
            if (c.Length >= 1)
            {
                return c[0].GetComponent<Snapper>();
            }
        }
        return null;
    }

    public virtual string GetSnapperHolderTransformName()
    {
        return m_SnapTransformName;
    }

    public virtual bool SetPlacementOnSnap(Snapper snapper, Transform parent, bool effect)
    {
        return false;
    }

    public void SetSnapTransformName(string n)
    {
        m_SnapTransformName = n;
    }

    public void ReleaseForced()
    {
        foreach(var s in GetSnappedSnappers())
        {
            ReleaseForced(s);
        }
    }

    public void ReleaseForced(Snapper s)
    {
        if (s != null)
        {
            Release(s);
            s.Run((BehaviourModelBase b) =>
            {
                b.UnLockForced();
                Vector3 targetPosition = GetParentObject().transform.position + new Vector3(0, 0, -0.02f);
                b.CreatePlacementModel("PostDrag", string.Empty, null);
            }
            );
        }
    }
}
