/*
 * Spawns at most one cup at a time under m_Destination and starts its fly animation, confetti,
 * fanfare and a delayed ball exit. The cup's flight ends in one of two ways. When the animation
 * ends or the game saves, StopFly destroys the cup. When the player takes it, StopFly clears the
 * link but leaves the object. Either way the ball is returned and the number table is cleared. The
 * sticker counter is saved so that each cup gets the next sticker, even after a load.
 */
using UnityEngine;

public class PandoraCupInstanceCreator : ObjectInstanceCreator
{
    [SerializeField]
    protected Transform m_Destination;
    [SerializeField]
    protected OptiTwoStateAnimationController m_Animation;
    [SerializeField]
    protected PandoraBallNumberTable m_NumberTable;
    [SerializeField]
    protected Transform m_Confetti;
    [SerializeField]
    protected Animation[] m_GoalAnimations;

    protected int m_StickerIndex;
    protected GameObject m_Object;

    public void CreateCupIfPossible()
    {
        // m_Object is cleared only by StopFly, so a new cup appears only after the previous one's
        // flight has ended.
        if(m_Object == null)
        {
            CreateObject();
        }
    }

    public void PlayGoal(bool right)
    {
        // 0 means right and 1 means left. Stop before Play restarts an animation that is already
        // running.
        int i = right ? 0 : 1;
        m_GoalAnimations[i].Stop();
        m_GoalAnimations[i].Play();
    }

    public override GameObject CreateObject()
    {
        m_Object = base.CreateObject();
        m_Object.transform.parent = m_Destination;
        m_Object.transform.localPosition = Vector3.zero;
        m_Object.transform.localEulerAngles = Vector3.zero;
        
        // Post-increment: the counter is saved through GetState, and PandoraCupStickers wraps it
        // modulo its sticker count.
        m_Object.GetComponent<PandoraCupStickers>().SetSticker(m_StickerIndex++);

        m_Object.GetComponent<PandoraCupAnimator>().SetAnimation(true);


        // These callbacks end the flight with StopFly and keep physics bodies in step during the
        // animation.
        m_Animation.SetAnimationEndMethod(AnimationEnd);
        m_Animation.SetAnimationProcessMethod(AnimationProcess);

        m_Animation.Play(false, true);
        m_Animation.Play(true, false);

        StaticRunChilds<ParticleSystem>(m_Confetti, (p) => { p.EnableEmission(true); });

        // Invoke finds the method by name, so renaming BallExits breaks the delayed call silently.
        Invoke("BallExits", 1.5f);

        SoundManager.Instance.CreateAudio(PandoraSounds.Fanfaras, 1.5f, false, transform);

        return m_Object;
    }

    protected void BallExits()
    {
        // Searches the whole scene; with no ball present, nothing happens.
        PandoraBallBehaviourModel m = FindObjectOfType<PandoraBallBehaviourModel>();
        if (m != null)
        {
            PandoraBallDownPlacementModel.ExitBall(m);
        }
    }

    protected void BallReturns()
    {
        PandoraBallBehaviourModel m = FindObjectOfType<PandoraBallBehaviourModel>();
        if (m != null)
        {
            PandoraBallDownPlacementModel.ReturnBall(true, m);
        }

    }

    /// <summary>
    /// Ends any active flight and destroys the cup, so a flying cup is not kept in the save.
    /// </summary>
    public override void PreSave()
    {
        StopFly(true);
    }

    protected void AnimationEnd(bool e)
    {
        StopFly(true);
    }

    protected void AnimationProcess(float f)
    {
        // Called on every animation step, so physics bodies under the destination follow the
        // moving cup.
        StaticRunChilds<PhysicsBody>(m_Destination, (b) => { b.Refresh(); });
    }

    public void Taken(ObjectBase obj)
    {
        // Only the cup this creator spawned ends the flight. The object is kept because the player
        // now holds it.
        if (m_Object == obj.gameObject)
        {
            StopFly(false);
        }
    }

    protected void StopFly(bool destruct)
    {
        // Guarded by m_Object, so the ball return and table clearing run once per cup even if
        // several end paths fire.
        if (m_Object!=null)
        {
            CancelInvoke("BallExits");
            BallReturns();

            StaticRunChilds<ParticleSystem>(m_Confetti, (p) => { p.EnableEmission(false); });
            if (destruct)
            {
                GameObjectHelper.SafeDestroyObject(m_Object);
            }

            m_Object = null;
            m_NumberTable.ClearResult(false);
        }
    }

    public override StateMicroSaveData GetState()
    {
        return new IntMicroSaveData() { ValueI = m_StickerIndex };
    }

    public override void ApplyState(StateMicroSaveData data)
    {
        // Direct cast; data that is not an IntMicroSaveData throws InvalidCastException.
        IntMicroSaveData d = (IntMicroSaveData)data;
        m_StickerIndex = d.ValueI;
    }
}
