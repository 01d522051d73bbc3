/*
 * Carries an object to a character. The dragon first plays a take animation; the object is then
 * snapped under its head, and the head is steered to the receiving character, where the object is
 * mounted. m_AnimationState is 0 while the take animation plays, 1 while moving to the receiver,
 * and int.MaxValue once done. A missing object ends the action, and a missing receiver drops the
 * object and ends it.
 */
using UnityEngine;

/// <summary>
/// The give component is later treated as a CharacterTrigger, and the object component as a Mount.
/// </summary>
public class SnakeDragonTakeAndGivePlacementModelParams : PlacementModelBaseParams
{
    public DynamicObject Object;
    public InteractableObject GiveComponent;
    public InteractableObject ObjectComponent;
    public SnakeDragonTakeAndGivePlacementModelParams(DynamicObject o, InteractableObject giveComponent, InteractableObject objectComponent)
    {
        Object = o;
        GiveComponent = giveComponent;
        ObjectComponent = objectComponent;
    }
}

public class SnakeDragonTakeAndGivePlacementModelBase : SnakeDragonAnimationPlacementModelBase
{
    protected Vector3 m_EndPosition;
    protected Vector3 m_ObjectOffset;
    protected int m_AnimationState;
    protected float m_StateTime;

    protected string m_TakeAnimationName;

    public override void Construct()
    {
        StartAnimation(m_TakeAnimationName, .5f);
        Lock(true);

        this.Run<SnakeDragonNeckCenter>(e => e.OpenJaw(true));
    }

    /// <summary>
    /// Works out where the dragging transform must go. The object offset is its ground offset plus
    /// its drawn height. The XY offset from the processing transform to the snap point is
    /// subtracted from the give position, and the object offset is added. With give at (5,2,0),
    /// that offset at (1,-0.5,0) and an object offset of (0,0.8,0), the end position is (4,3.3,0).
    /// </summary>
    protected void CalcEndPosition()
    {
        var beh = ((SnakeDragonDynamicBehaviour)m_Parent);

        var bottom = ((SnakeDragonTakeAndGivePlacementModelParams)m_Parameters).Object.GetComponent<ObjectBottom>();
        m_ObjectOffset = bottom.GetOffset(ObjectBottomType.Ground) + new Vector3(0, bottom.GetDrawnHeight(), 0);

        var giveTransform = GetGivePosition();

        var projection = (beh.GetParentizeSnapPositionTransform().position - beh.GetProcessingTransform().position).SetZ(0);
        m_EndPosition = giveTransform - projection + m_ObjectOffset;
    }

    protected override void AnimationFinished()
    {
        m_Parent.Run<SnakeDragonNeckCenter>(c => c.SetAnimationAsTarget(false));
        this.Run<SnakeDragonNeckCenter>(e => e.CloseJaw(true));

        // Snapping comes before CalcEndPosition because CalcEndPosition reads the params Object,
        // which a subclass may create inside SnapObject.
        SnapObject();

        m_AnimationState = 1;
        CalcEndPosition();

        // Base AnimationFinished is not called, so the dragon stays locked while it carries the
        // object. The lock is released on mounting or in ExtraFinal.
        Lock(true);
    }

    public override void Update()
    {
        if (m_AnimationState == 0) //Moving to object
        {
            bool isObjectStillAvailable = IsObjectStillAvailable();
            bool isTargetStillAvailable = isObjectStillAvailable && IsTargetStillAvailable();
            // base.Update counts down the take animation and calls AnimationFinished. It is
            // skipped while either check fails, because a failing check has already ended the
            // action through ExtraFinal.
            if (isObjectStillAvailable && isTargetStillAvailable)
                base.Update();
        }
        else if (m_AnimationState == 1) //Moving to give target
        {
            //Changing final position because object can move when snake moves
            if (AdvancedTime.Instance.GetFixedFrame() % 5 == 0)
            {
                CalcEndPosition();
            }

            var dragger = ((SnakeDragonDynamicBehaviour)m_Parent);
            var now = dragger.GetDraggingTransform().position;
            // The distance is taken before this frame's step, so arrival is detected on the frame
            // after the head reaches the point. The head moves at 3.5 units per second in XY, and
            // Z is kept.
            var mag = Vector2.Distance(now, m_EndPosition);
            now = ((Vector3)Vector2.MoveTowards(now, m_EndPosition, 3.5f * Time.deltaTime)).SetZ(now.z);
            dragger.GetDraggingTransform().position = now;

            if (mag < .01f)
            {
                if (!IsTargetStillAvailable())
                    return;

                Lock(false);
                MountObject();
                if (m_AnimationState == int.MaxValue)
                    return;

                m_AnimationState = int.MaxValue;
                // int.MaxValue matches no branch, so Update does nothing more for this model.
                m_Parent.GetComponent<SnakeDragonLogic>().StartNewAction();
            }
            else //if target far, check that it is still available
            {
                if (AdvancedTime.Instance.GetFixedFrame() % 15 == 0)
                {
                    // The result is not used here. A failed check has already called
                    // ExtraFinal(true), which drops the object and ends the action.
                    IsTargetStillAvailable();
                }
            }
        }
    }

    public override void Destruct()
    {
        base.Destruct();
        this.Run<SnakeDragonNeckCenter>(e => e.CloseJaw(false));
    }

    /// <summary>
    /// Ends the action early. It unlocks, closes the jaw and, when drop is true, gives the object a
    /// PostDrag placement to release it. It then sets the done state and asks for a new action.
    /// </summary>
    protected void ExtraFinal(bool drop)
    {
        Lock(false);
        this.Run<SnakeDragonNeckCenter>(e => e.CloseJaw(true));

        // drop object
        var prm = ((SnakeDragonTakeAndGivePlacementModelParams)m_Parameters);
        if (prm.Object != null
            && drop)
            prm.Object.Run<BehaviourModelBase>(
                b => b.CreatePlacementModel("PostDrag", "", null)
            );

        m_AnimationState = int.MaxValue;
        m_Parent.GetComponent<SnakeDragonLogic>().StartNewAction();
    }

    protected virtual Vector3 GetGivePosition()
    {
        return ((SnakeDragonTakeAndGivePlacementModelParams)m_Parameters).GiveComponent.transform.position;
    }

    protected virtual void SnapObject()
    {
        var beh = ((SnakeDragonDynamicBehaviour)m_Parent);
        var prm = ((SnakeDragonTakeAndGivePlacementModelParams)m_Parameters);
        CalcEndPosition();

        prm.Object.Run<BehaviourModelBase>(
            b => b.CreatePlacementModel("Snap", "", new StandardSnapPlacementModelParams(beh.GetParentizeTransform(), -m_ObjectOffset, true, Vector3.zero, Vector3.one, () => {
            }))
        );
    }

    protected virtual void PlayExpresionForObject(DynamicObject obj)
    {
        obj.Run<CharacterEmotions>(e => e.PlayExpressionDelayed(ExpressionType.Mad, .5f));
    }

    /// <summary>
    /// Looks for the object's transform among the lair registrator's entries. If it is absent, the
    /// action ends without a drop.
    /// </summary>
    protected virtual bool IsObjectStillAvailable()
    {
        var params_ = (SnakeDragonTakeAndGivePlacementModelParams)m_Parameters;
        var ds = RegisterManager.Instance.GetComponent<SnakeDragonLairRegistrator>().GetObjects();
        bool found = false;
        foreach (var d in ds.Values)
        {
            if (d == params_.Object.transform)
            {
                found = true;
                break;
            }
        }
        if (!found)
        {
            ExtraFinal(false);
        }
        return found;
    }

    /// <summary>
    /// The give component must be a CharacterTrigger whose parent character is among the registered
    /// characters. If it is not, the carried object is dropped and the action ends.
    /// </summary>
    protected virtual bool IsTargetStillAvailable()
    {
        var give = ((SnakeDragonTakeAndGivePlacementModelParams)m_Parameters).GiveComponent;
        var ds = RegisterManager.Instance.GetComponent<SnakeDragonRegistrator>().GetCharacters();

        var obj = ((CharacterTrigger)give).GetParentCharacter().GetComponent<DynamicObject>();
        bool found = ds.Contains(obj);
        if (!found)
        {
            ExtraFinal(true);
        }
        return found;
    }

    /// <summary>
    /// Mounts only when the trigger accepts the mount and the mount accepts the trigger. Otherwise
    /// the object is dropped.
    /// </summary>
    protected virtual void MountObject()
    {
        var beh = ((SnakeDragonDynamicBehaviour)m_Parent);
        var params_ = ((SnakeDragonTakeAndGivePlacementModelParams)m_Parameters);
        var trigger = (CharacterTrigger)params_.GiveComponent;
        var mount = (Mount)params_.ObjectComponent;
        if (trigger.CanMount(mount)
            && mount.CanBeMounted(trigger))
        {
            trigger.Mount(mount);
        }
        else
        {
            ExtraFinal(true);
        }
    }
}
