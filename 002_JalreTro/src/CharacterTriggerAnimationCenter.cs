/*
 * Coordinates bow-and-arrow shooting and arm poses for a character from what its hand and body
 * triggers hold. HandsMountMade detects a bow in one hand and an arrow in the other. It then
 * changes the arrow's visual to the bow's element, zeroes both arm layers, plays the prepare sound
 * and switches on the BowSpear decision. The BowShotLeft or BowShotRight keyframe releases the
 * arrow into flight and switches that decision off. Refresh sets the LeftArm and RightArm weights
 * from current mounts, nearby targets and that decision.
 */
using System;
using UnityEngine;

public class CharacterTriggerAnimationCenter : InteractableObject
{
    public void HandsMountMade(bool mount)
    {
        Run<CharacterScelet>(delegate (CharacterScelet scelet)
        {

            CharacterTriggerHand rightTrigger = scelet.m_RightTrigger;
            CharacterTriggerHand leftTrigger = scelet.m_LeftTrigger;
            // direction stays false for bow in the right hand and arrow in the left, and becomes
            // true for the mirrored grip; it is passed to the BowSpear decision.
            bool direction = false;

            bool shoot = false;

            if (IsMounted(rightTrigger) == BowMountType.Bow && IsMounted(leftTrigger) == BowMountType.Spear)
            {
                // IsMounted has already confirmed that BowType and ArrowElement exist, so these
                // GetComponent results are not null.
                ArrowElementType curType = rightTrigger.GetMounted().GetComponent<BowType>().GetBowType();
                // Only element types ordered above Default change the arrow's look; a Default bow
                // leaves the arrow as it is.
                if (curType > ArrowElementType.Default)
                {
                    leftTrigger.GetMounted().GetComponent<ArrowElement>().ChangeArrowVisual(curType);

                }
                shoot = true;
            }
            else if (IsMounted(leftTrigger) == BowMountType.Bow && IsMounted(rightTrigger) == BowMountType.Spear)
            {
                ArrowElementType curType = leftTrigger.GetMounted().GetComponent<BowType>().GetBowType();
                if (curType > ArrowElementType.Default)
                {
                    rightTrigger.GetMounted().GetComponent<ArrowElement>().ChangeArrowVisual(curType);

                }
                shoot = true;
                direction = true;
            }

            if (shoot)
            {
                // Arm layer weights drop to 0 while aiming, the same values Refresh uses when
                // shooting is on.
                Run<CharacterAnimator>((CharacterAnimator a) => {
                    a.AddSecondAnimation("LeftArm", 0f);
                    a.AddSecondAnimation("RightArm", 0f);
                });
                SoundManager.Instance.CreateAudio(MountainSounds.Floor3.ArrowPrepare,0.6f,false,transform); 
            }

            // The decision is always written, so losing the bow or the arrow switches shooting
            // off.
            Run<BehaviourDecisionBase>((BehaviourDecisionBase d) =>
            {
                BowSpearDecisionType bowSpearDecision = d.Get<BowSpearDecisionType>();
                if (bowSpearDecision != null)
                {
                    bowSpearDecision.SetOn(shoot, direction);

                }
            });
        });
    }

    public override void AnimationKeyFrame(string key)
    {
        if (key == "BowShotLeft" || key == "BowShotRight")
        {
            // Characters shown in the GUI neither release the arrow nor change the decision, but
            // Refresh still runs below.
            if (!GetComponent<CharacterBase>().IsInGui())
            {
                // Throw spear

                CharacterTriggerHand t = null;

                Run<CharacterScelet>(delegate (CharacterScelet scelet){

                    CharacterTriggerHand rightTrigger = scelet.m_RightTrigger;
                    CharacterTriggerHand leftTrigger = scelet.m_LeftTrigger;

                    // The left hand is checked first; the arrow is taken from whichever hand holds
                    // it.
                    if (IsMounted(leftTrigger) == BowMountType.Spear)
                    {
                        t = leftTrigger;
                    }
                    else if (IsMounted(rightTrigger) == BowMountType.Spear)
                    {
                        t = rightTrigger;
                    }
                });

                if (t != null)
                {
                    Mount m = t.GetMounted();
                    // Plain UnMount is used, not the forced drop, so the arrow is not sent to the
                    // ground; after unlocking, the SpearFly placement model takes over its motion.
                    t.UnMount(m);
                    m.GetParentObject().Run<BehaviourModelBase>(bm =>
                    {
                        bm.UnLockForced();
                        bm.CreatePlacementModel("SpearFly",string.Empty);
                    });

                    SoundManager.Instance.CreateAudio(MountainSounds.Floor3.ArrowRelease,0,false,transform); 
                }

                Run<BehaviourDecisionBase>(d =>
                {
                    BowSpearDecisionType bowSpearDesicion = d.Get<BowSpearDecisionType>();
                    if (bowSpearDesicion != null)
                    {
                        bowSpearDesicion.SetOn(false);
                    }
                });
            }
            Refresh();
        }
    }

    /// <summary>
    /// Classifies a hand's item by its parent object's tag. A tagged item missing its ArrowElement
    /// or BowType is logged and reported as None, so callers can rely on those components being
    /// present.
    /// </summary>
    protected BowMountType IsMounted(CharacterTriggerHand t)
    {
        Mount mount = t.GetMounted();

        if (mount != null)
        {
            ObjectBase o = mount.GetParentObject();
            if (o.CompareTag("Arrow"))
            {
                if (mount.GetComponent<ArrowElement>() == null)
                {
                    AnalyticsManager.LogException(new Exception("Bow has no ArrowElement component"),
                        "Object name " + o.name);
                    return BowMountType.None;
                }

                return BowMountType.Spear;
            }
            if (o.CompareTag("Bow"))
            {
                if(mount.GetComponent<BowType>() == null)
                {
                    AnalyticsManager.LogException(new Exception("Bow has no BowType component"),
                        "Object name " + o.name);
                    return BowMountType.None;
                }
                return BowMountType.Bow;
            }
        }

        return BowMountType.None;
    }

    /// <summary>
    /// Given what's mounted on the hand triggers and on the body trigger, set up the animation 
    /// </summary>
    public void Refresh()
    {
        Run<CharacterScelet>(delegate (CharacterScelet scelet)
        {
            Run<CharacterAnimator>(delegate (CharacterAnimator a)
            {
                Run<BehaviourDecisionBase>(delegate(BehaviourDecisionBase d)
                {
                    // A body item or active shooting sets both arm weights to 0. Otherwise each
                    // arm gets 1 while its hand holds something, 0.5 while that hand or the body
                    // has a mount in range, and 0 otherwise. For example, an empty left hand next
                    // to an item the body could take still gets 0.5.
                    CharacterTriggerHand handR = scelet.m_RightTrigger;
                    CharacterTriggerHand handL = scelet.m_LeftTrigger;
                    CharacterTriggerBody body = scelet.m_BodyTrigger;

                    bool shootingBow = false;
                    BowSpearDecisionType decision = d.Get<BowSpearDecisionType>();
                    if (decision != null)
                    {
                        shootingBow = decision.IsOn();
                    }

                    //If bowspear active, no need to reset idle
                    if ((body != null && body.GetMounted() != null) || shootingBow) {
                        a.AddSecondAnimation("LeftArm", 0f);
                        a.AddSecondAnimation("RightArm", 0f);                        
                        return;
                    }

                    //Set left hand
                    if (handL.GetMounted() != null)
                        a.AddSecondAnimation("LeftArm", 1f);
                    else if (handL.HasTargets() || (body != null && body.HasTargets()))
                        a.AddSecondAnimation("LeftArm", 0.5f);
                    else
                        a.AddSecondAnimation("LeftArm", 0f);

                    //Set right hand
                    if (handR.GetMounted() != null)
                        a.AddSecondAnimation("RightArm", 1f);
                    else if (handR.HasTargets() || (body != null && body.HasTargets()))
                        a.AddSecondAnimation("RightArm", 0.5f);
                    else
                        a.AddSecondAnimation("RightArm", 0f);

                });
            });
        });
    }
}
