/*
 * Weight a character hangs on by the leg, with a two-state animation showing whether it is being
 * struggled with. Mounting stores the character's BehaviourModelBase, hides m_MountTransformOff
 * and turns on the character's ChainedDecisionType; unmounting undoes all three. FixedUpdate polls
 * the stored model every fifth frame. The state is true while the character is being dragged, or
 * while it idles after mounting and its snapper holder reports a loose weight. ActionDown and
 * ActionUp force the state directly.
 */
using UnityEngine;

public class LegWeight : LegMount
{
    [SerializeField] protected OptiTwoStateAnimationController m_Animation;
    [SerializeField] protected Transform m_MountTransformOff;
    [SerializeField] protected Transform[] m_ScaleTransforms;

    protected bool m_State;
    protected BehaviourModelBase m_CharacterBehaviouModel;

    protected void FixedUpdate() // struggle
    {
        // Polls only on frames divisible by 5 on AdvancedTime, and only while a character is
        // mounted.
        if (m_CharacterBehaviouModel != null && AdvancedTime.Instance.GetFrame() % 5 == 0)
        {
            bool state = m_CharacterBehaviouModel.GetCurModel() is StandardDraggingPlacementModel;
            // The holder is checked only in the idle-after-mount model. In any other model that is
            // not dragging, the state stays false.
            if (!state && m_CharacterBehaviouModel.GetCurModel() is CharacterIdleAfterMountOrSnapPlacementModel)
            {
                m_CharacterBehaviouModel.Run<Snapper>(delegate(Snapper s)
                {
                    var holder = s.GetSnapperHolder();
                    
                    if (holder is SnapperHolderAnimation)
                    {
                        state = ((SnapperHolderAnimation)holder).IsLooseWeight();
                    }
                });
            }

            // The animation is replayed only when the state changes, not on every poll.
            if (state != m_State)
            {
                m_State = state;
                m_Animation.Play(state);
            }
        }
        
        
    }

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        base.ActionDown(mousePosition, index);

        m_State = true;
        m_Animation.Play(m_State);
    }

    public override void ActionUp(Vector3 mousePosition)
    {
        base.ActionUp(mousePosition);

        m_State = false;
        m_Animation.Play(m_State);
    }

    public override void OnMountedSilent(CharacterTrigger trigger)
    {
        base.OnMountedSilent(trigger);
        
        m_CharacterBehaviouModel = trigger.GetParentCharacter().GetComponent<BehaviourModelBase>();
        m_MountTransformOff.gameObject.SetActive(false);
        
        trigger.GetParentCharacter().Run<BehaviourDecisionBase>(delegate(BehaviourDecisionBase d)
        {
            d.Get<ChainedDecisionType>().SetOn(true);
        });
    }

    public override void OnUnMounted(CharacterTrigger ct)
    {
        base.OnUnMounted(ct);

        // Clearing the stored model stops the FixedUpdate polling.
        m_CharacterBehaviouModel = null;
        m_MountTransformOff.gameObject.SetActive(true);


        ct.GetParentCharacter().Run<BehaviourDecisionBase>(delegate(BehaviourDecisionBase d)
        {
            d.Get<ChainedDecisionType>().SetOn(false);
        });

        m_State = false;
        m_Animation.Play(m_State);
    }

    public override void ResetState()
    {
        base.ResetState();
        
        m_State = false;
        m_Animation.Play(m_State, true);

    }

    public override void SetWidth(float w)
    {
        foreach (var t in m_ScaleTransforms)
        {
            // Stretches only along x; for example, w = 1.5 gives a scale of (1.5, 1, 1).
            t.localScale = new Vector3(w, 1, 1);
        }
    }
}
