/*
 * Picks an object up and puts it back after a themed animation. The head moves to the object and
 * snaps it, waits briefly, plays the clip named by m_IniAnimationName, then releases the object
 * with PostDrag and a facial expression. m_AnimationState steps through 0 (moving), 1 (short
 * wait), 2 (animation) and int.MaxValue (done). States 1 and 2 are timed by m_StateTime, because
 * this Update never calls base.Update and so never runs AnimationFinished. The dragon stays locked
 * until release, or until the object disappears.
 */
using UnityEngine;

public class SnakeDragonTakeAndPlacePlacementModelParams : PlacementModelBaseParams
{
    public DynamicObject Object;
    public SnakeDragonTakeAndPlacePlacementModelParams(DynamicObject o)
    {
        Object = o;
    }
}

public class SnakeDragonTakeAndPlacementModelBase : SnakeDragonAnimationPlacementModelBase
{
    protected Vector3 m_EndPosition;
    protected Vector3 m_ObjectOffset;
    protected int m_AnimationState;
    protected float m_StateTime;

    protected string m_IniAnimationName;
    protected float m_IniAnimationTime;

    public SnakeDragonTakeAndPlacementModelBase()
    {
        // This is the default length of the state-2 wait; the real wait is randomised around it.
        m_IniAnimationTime = 1.75f;
    }

    public override void Construct()
    {
        CalcEndPosition();

        m_Parent.Run<SnakeDragonNeckCenter>(c => c.SetAnimationAsTarget(false));
        SetProcessing(true);

        this.Run<SnakeDragonNeckCenter>(e => e.OpenJaw(true));
        Lock(true);
    }

    /// <summary>
    /// Works like the give model, but the target is the object itself: end = object position +
    /// object offset − the XY offset from the processing transform to the snap point.
    /// </summary>
    protected void CalcEndPosition()
    {
        var beh = ((SnakeDragonDynamicBehaviour)m_Parent);

        var bottom = ((SnakeDragonTakeAndPlacePlacementModelParams)m_Parameters).Object.GetComponent<ObjectBottom>();
        m_ObjectOffset = bottom.GetOffset(ObjectBottomType.Ground) + new Vector3(0, bottom.GetDrawnHeight(), 0);

        var projection = (beh.GetParentizeSnapPositionTransform().position - beh.GetProcessingTransform().position).SetZ(0);

        m_EndPosition = bottom.transform.position + m_ObjectOffset - projection;
    }

    public override void Update()
    {
        if (m_AnimationState == 0)
        {
            //Changing final position because object can move when snake and it's pivot moves
            if (AdvancedTime.Instance.GetFixedFrame() % 15 == 0)
            {
                CalcEndPosition();
            }

            var dragger = ((SnakeDragonDynamicBehaviour)m_Parent);
            var now = dragger.GetDraggingTransform().position;
            var mag = Vector2.Distance(now, m_EndPosition);
            // The distance is taken before the step, and the head moves at 3.5 units per second in
            // XY with Z kept.
            now = ((Vector3)Vector2.MoveTowards(now, m_EndPosition, 3.5f * Time.deltaTime)).SetZ(now.z);
            dragger.GetDraggingTransform().position = now;

            if (mag < .01f)
            {
                if (!IsObjectStillAvailable())
                    return;

                this.Run<SnakeDragonNeckCenter>(e => e.CloseJaw(true));

                SnapObject();
                m_AnimationState = 1;
                m_StateTime = .4f;
            }
            else //if target far, check that it is still available
            {
                if (AdvancedTime.Instance.GetFixedFrame() % 15 == 0)
                {
                    if (!IsObjectStillAvailable())
                        return;
                }
            }

            // The lock is reapplied on every frame of state 0, including the frame that switches
            // to state 1.
            Lock(true);
        }
        else if (m_AnimationState == 1)
        {
            m_StateTime -= Time.deltaTime;
            if (m_StateTime <= 0)
            {
                StartAnimation(m_IniAnimationName, 1.5f);
                // With the default of 1.75, the wait is a random value from 1.6 to 1.9 seconds.
                m_StateTime = UnityEngine.Random.Range(m_IniAnimationTime - .15f, m_IniAnimationTime + .15f);
                m_AnimationState = 2;
            }
        }
        else if (m_AnimationState == 2)
        {
            m_StateTime -= Time.deltaTime;
            if (m_StateTime <= 0)
            {
                Lock(false);

                var prm = ((SnakeDragonTakeAndPlacePlacementModelParams)m_Parameters);
                // A PostDrag placement on the object lets it go from the snap.
                prm.Object.Run<BehaviourModelBase>(b => b.CreatePlacementModel("PostDrag", "", null));
                PlayExpresionForObject(prm.Object);

                m_AnimationState = int.MaxValue;
                m_Parent.GetComponent<SnakeDragonLogic>().StartNewAction();
            }
        }
    }

    protected virtual void SnapObject()
    {
        var beh = ((SnakeDragonDynamicBehaviour)m_Parent);

        ((SnakeDragonTakeAndPlacePlacementModelParams)m_Parameters).Object.Run<BehaviourModelBase>(
            b => b.CreatePlacementModel("Snap", "", new StandardSnapPlacementModelParams(beh.GetParentizeTransform(), -m_ObjectOffset, true, Vector3.zero, Vector3.one, () => {
            }))
        );
    }

    protected virtual void PlayExpresionForObject(DynamicObject obj)
    {
        obj.Run<CharacterEmotions>(e => e.PlayExpressionDelayed(ExpressionType.Mad, .5f));
    }

    public override void Destruct()
    {
        base.Destruct();
        this.Run<SnakeDragonNeckCenter>(e => e.CloseJaw(false));
        SetProcessing(false);
    }

    /// <summary>
    /// The object must still be among the registered characters. If not, the action ends without
    /// releasing anything.
    /// </summary>
    protected virtual bool IsObjectStillAvailable()
    {
        var params_ = ((SnakeDragonTakeAndPlacePlacementModelParams)m_Parameters);
        var ds = RegisterManager.Instance.GetComponent<SnakeDragonRegistrator>().GetCharacters();

        bool found = ds.Contains(params_.Object);
        if (!found)
            ExtraFinalize();

        return found;
    }

    /// <summary>
    /// Ends the action early. It closes the jaw, unlocks, stops Update through the int.MaxValue
    /// state and asks for a new action.
    /// </summary>
    protected void ExtraFinalize()
    {
        this.Run<SnakeDragonNeckCenter>(e => e.CloseJaw(true));
        Lock(false);
        m_AnimationState = int.MaxValue;
        m_Parent.GetComponent<SnakeDragonLogic>().StartNewAction();
    }
}
