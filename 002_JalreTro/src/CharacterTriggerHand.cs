/*
 * Attaches a character's hand to ArmsUpMount objects. It accepts only ArmsUpMount targets, and
 * only while the decision for this hand is off. Accepted mounts that enter the collider are
 * collected in a set, and each addition or removal triggers an animation refresh. The circle
 * collider grows by an added radius while any target is held and returns to its start radius when
 * none remain. Mounting flips the hand sprites to 180 degrees on x and notifies the animation
 * center; unmounting and reset undo both.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterTriggerHand : CharacterTrigger
{
    /// <summary>
    /// Radius set in Init and restored whenever the target set becomes empty.
    /// </summary>
    [SerializeField]
    protected float m_StardedColliderRadius = 0.1f;
    /// <summary>
    /// Added on top of the start radius while targets exist; with the defaults the radius becomes
    /// 0.1 + 0.07 = 0.17.
    /// </summary>
    [SerializeField]
    protected float m_OnTriggerColliderAddRadius = 0.07f;

    /// <summary>
    /// Chooses whether CanMount checks the right-hand or the left-hand decision.
    /// </summary>
    [SerializeField]
    protected bool m_RightHand = false;
    /// <summary>
    /// Current flip state, so FlipHand rewrites the sprite rotations only when the state changes.
    /// </summary>
    protected bool m_Flipped = false;

    /// <summary>
    /// Mounts that passed both CanMount and CanBeMounted in ColliderEnters; a set, so a mount
    /// entering again is not counted twice.
    /// </summary>
    protected HashSet<Mount> m_HandTargets = new HashSet<Mount>();
    /// <summary>
    /// Siblings named "H1" and "H2" found in Init; an entry stays null if no such child exists and
    /// is skipped afterwards.
    /// </summary>
    protected Transform[] m_HandSprite = new Transform[2];
    /// <summary>
    /// Rest rotations captured in Init; FlipHand keeps their y and z and replaces only x.
    /// </summary>
    protected Vector3[] m_HandSpriteRotation = new Vector3[2];

    protected PhysicsSingleCircle m_Collider;

    public override string GetTriggerTransformName()
    {
        return "MHandTrans";
    }
    /// <summary>
    /// Rejects non-ArmsUpMount targets before asking the base. Once the base accepts, it needs a
    /// parent character with a BehaviourDecisionBase that holds both hand decisions, and it refuses
    /// when the decision for this hand is on. Both decisions must exist even though only one is
    /// tested.
    /// </summary>
    public override bool CanMount(Mount mount)
    {
        if (!(mount is ArmsUpMount))
            return false;

        bool can = base.CanMount(mount);

        if (can)
        {
            CharacterBase c = GetParentCharacter();

            if (c == null)
                return false;

            BehaviourDecisionBase d = c.GetComponent<BehaviourDecisionBase>();

            if (d == null)
                return false;

            if (d.Get<RightHandDecisionType>() == null)
                return false;

            if (d.Get<LeftHandDecisionType>() == null)
                return false;

            if (m_RightHand)
            {
                if (d.Get<RightHandDecisionType>().IsOn())
                    return false;
            }
            else
            {
                if (d.Get<LeftHandDecisionType>().IsOn())
                    return false;
            }
        }

        return can;
    }
    protected override void Init()
    {
        base.Init();

        for (int i = 0; i < m_HandSprite.Length; i++)
        {
            // For i = 0 and 1 this looks up "H1" and then "H2" under the parent.
            m_HandSprite[i] = transform.parent.Find("H" + (i + 1));

            if (m_HandSprite[i] != null)
            {
                m_HandSpriteRotation[i] = m_HandSprite[i].transform.localEulerAngles;
            }
        }

        // The PhysicsSingleCircle is expected on this object; the radius starts at the unexpanded
        // value.
        m_Collider = GetComponent<PhysicsSingleCircle>();
        m_Collider.SetRadius(m_StardedColliderRadius);
    }

    public bool IsRinght()
    {
        return m_RightHand;
    }

    /// <summary>
    /// True sets each found sprite's x rotation to 180 and false sets it to 0, keeping the saved y
    /// and z; repeating the current value does nothing.
    /// </summary>
    public void FlipHand(bool value)
    {
        if (m_Flipped != value)
        {
            for (int i = 0; i < m_HandSprite.Length; i++)
            {
                if (m_HandSprite[i] != null)
                {
                    Vector3 e = m_HandSpriteRotation[i];
                    e.x = value ? 180 : 0;
                    m_HandSprite[i].localEulerAngles = e;
                }
            }

            m_Flipped = value;
        }
    }
    public override void Mount(Mount mount)
    {
        // Forces the skeleton's body trigger to release all of its mounts before the hand mounts.
        GetParentCharacter().Run<CharacterScelet>(delegate (CharacterScelet s)
        {
            if (s.m_BodyTrigger != null)
                s.m_BodyTrigger.UnMountForcedAll();
        });

        base.Mount(mount);
    }
    /// <summary>
    /// Base mounting runs first, then the sprites flip and the animation center is told that the
    /// hands are mounted.
    /// </summary>
    public override void MountSilent(Mount mount)
    {
        base.MountSilent(mount);
        FlipHand(true);

        GetParentCharacter().Run<CharacterTriggerAnimationCenter>(delegate (CharacterTriggerAnimationCenter c)
        {
            c.HandsMountMade(true);
        });
    }
    /// <summary>
    /// Mirrors MountSilent: base unmount, then unflip and tell the animation center the hands are
    /// free.
    /// </summary>
    public override void UnMount(Mount mount, bool force = false)
    {
        base.UnMount(mount, force);
        FlipHand(false);

        GetParentCharacter().Run<CharacterTriggerAnimationCenter>(delegate (CharacterTriggerAnimationCenter c)
        {
            c.HandsMountMade(false);
        });
    }

    public override void RecalcAnimation()
    {
        // The animation-center refresh is wrapped in SafeRun.
        SafeRun(delegate ()
        {
            GetParentCharacter().Run<CharacterTriggerAnimationCenter>(delegate (CharacterTriggerAnimationCenter c)
            {
                c.Refresh();
            });
        });
    }
   
    public override void ColliderEnters(PhysicsBody p)
    {
        // The mount component is looked up on the root of the entering body, not on the body
        // itself.
        ArmsUpMount mount = p.GetRoot().GetComponent<ArmsUpMount>();
        if (mount)
        {
            if (CanMount(mount) && mount.CanBeMounted(this))
            {
                // The animation is refreshed only when a mount is actually added.
                if (!m_HandTargets.Contains(mount))
                {
                    m_HandTargets.Add(mount);
                    RecalcAnimation();
                }
            }

            // Runs even when this mount was rejected, so the radius stays expanded whenever
            // earlier targets remain.
            if(m_HandTargets.Count > 0)
            {
                m_Collider.SetRadius(m_OnTriggerColliderAddRadius + m_StardedColliderRadius);
            }
        }
    }  
    public override void ColliderExits(PhysicsBody p)
    {
		ArmsUpMount mount = p.GetRoot().GetComponent<ArmsUpMount>();
		if (mount)
        {        
            // Only tracked mounts are removed and cause a refresh; an untracked mount leaving can
            // still shrink the radius if the set is empty.
            if (m_HandTargets.Contains(mount))
            {
                m_HandTargets.Remove(mount);
                RecalcAnimation();                
            }

            if (m_HandTargets.Count == 0)
            {
                m_Collider.SetRadius(m_StardedColliderRadius);
            }
        }

    }

    /// <summary>
    /// True while at least one accepted mount overlaps the hand.
    /// </summary>
    public bool HasTargets()
    {
        return m_HandTargets.Count > 0;
    }


    public override void ResetState()
    {
        base.ResetState();
        // Reset also returns the sprites to their unflipped rotation.
        FlipHand(false);
    }

    public bool IsFlipped()
    {
        return m_Flipped;
    }
}
