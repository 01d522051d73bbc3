/*
 * Body attachment point for two-handed items. It accepts body mounts only while the character is
 * not snapped or busy with either hand, keeps the mounts currently in range, and clears both hands
 * before mounting. While something is mounted the BothHands decision is on, which CharacterSnapper
 * checks to refuse snapping. Every change routes to CharacterTriggerAnimationCenter.Refresh.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterTriggerBody : CharacterTrigger
{
    [SerializeField] protected bool m_NoInteration; //can not use moving body

    protected HashSet<Mount> m_HandTargets = new HashSet<Mount>(); //hands

    public override bool IsInteractable()
    {
        return !m_NoInteration;
    }

    public override string GetTriggerTransformName()
    {
        return "MBodyTrans";
    }

    public override bool CanMount(Mount mount)
    {
        if (!(mount is BodyMount))
            return false;

        bool result = base.CanMount(mount);

        if (result)
        {
            //Can't mount anything on the body if it is doing interactive stuff
            if (GetParentCharacter().GetComponent<BehaviourDecisionBase>().Get<SnappedDecisionType>().IsOn())
                return false;
            if (GetParentCharacter().GetComponent<BehaviourDecisionBase>().Get<LeftHandDecisionType>().IsOn())
                return false;
            if (GetParentCharacter().GetComponent<BehaviourDecisionBase>().Get<RightHandDecisionType>().IsOn())
                return false;
        }

        return result;
    }

    public override void ColliderEnters(PhysicsBody p)
    {
        // Any Mount entering refreshes animation, even one that either side rejects; only mutually
        // accepted mounts are kept as targets, and the set ignores repeats.
        Mount mount = p.GetRoot().GetComponent<Mount>();

        if (mount)
        {
            if (CanMount(mount))
            {
                if (mount.CanBeMounted(this))
                    m_HandTargets.Add(mount);
            }
            RecalcAnimation();
        }
    }

    public override void ColliderExits(PhysicsBody p)
    {
        Mount m = p.GetRoot().GetComponent<Mount>();
        // Animation refreshes only if the leaving mount was a target.
        if (m_HandTargets.Remove(m))
            RecalcAnimation();
    }

    public override void Mount(Mount mount)
    {

        // The mount stops being a target before attaching, so HasTargets no longer counts it.
        m_HandTargets.Remove(mount);

        // Both hand items are force-dropped before the body takes a two-handed item.
        GetParentCharacter().Run<CharacterScelet>(h => {
            h.m_LeftTrigger.UnMountForcedAll();
            h.m_RightTrigger.UnMountForcedAll();
        } );
        
        base.Mount(mount);
    }

    public override void MountSilent(Mount mount)
    {
        base.MountSilent(mount);

        BothHandsDecition(true);
    }

    public override void UnMount(Mount mount, bool force = false)
    {
        base.UnMount(mount, force);
        BothHandsDecition(false);
    }

    protected virtual void BothHandsDecition(bool e)
    {
        GetParentCharacter().Run<BehaviourDecisionBase>(d => d.Get<BothHandsDecisionType>().SetOn(e));
    }

    public override void RecalcAnimation()
    {
        SafeRun(()=>{
            GetParentCharacter().Run<CharacterTriggerAnimationCenter>(delegate (CharacterTriggerAnimationCenter c)
            {
                c.Refresh();
            });
        });       
    }

    public bool HasTargets()
    {
        return m_HandTargets.Count > 0;
    }

}
