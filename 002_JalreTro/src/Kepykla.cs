/*
 * Runs an oven holder that accepts only bakeable food listed in its m_Changables table, plays a
 * bake animation, and then replaces the food with a randomly chosen baked output. Trigger enter
 * and exit events count candidate snappers, so the "TongueOut" and "TongueIn" triggers fire only
 * on the first entry and the last exit. The food waiting to be baked is kept in m_Snapper until
 * the animation event Anim_ObjectSwap replaces it. FinalizeAction performs any pending swap, stops
 * the effects and sets the animator to a resting state at once. It runs on enable, save, load and
 * reset, so an interrupted bake is never kept.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Kepykla : SnapperHolder
{
    [SerializeField] protected KepyklaAnimator m_Animator;
    [SerializeField] protected ParticleSystem m_FireParticles;
    [SerializeField] protected List<ParticleSystem> m_SmokeParticles = new List<ParticleSystem>();
    [SerializeField] protected ChangableObject[] m_Changables;
    [SerializeField] protected KepyklaIC m_ObjectCreator;
    /// <summary>
    /// Set only when a snap passes CanSnapOnlyObjectTest, and cleared in DoSwap before the
    /// replacement food is snapped.
    /// </summary>
    protected Snapper m_Snapper;
    /// <summary>
    /// Because this is a set, the same snapper entering twice is counted once, so the door trigger
    /// is not fired again.
    /// </summary>
    protected HashSet<Snapper> m_EnteredSnappers = new HashSet<Snapper>();
    /// <summary>
    /// Rejects food that has no FoodParameters or has m_CanBeBaked false. Also rejects food whose
    /// own SandwichSH currently holds a layer, and food whose name has no entry in m_Changables.
    /// </summary>
    protected override bool CanSnapOnlyObjectTest(Snapper snapper)
    {
        if (!base.CanSnapOnlyObjectTest(snapper)) return false;

        bool isBakedAbleSnapper = false;
        FoodParameters foodParameters = snapper.GetComponent<FoodParameters>();
        if (foodParameters != null)
            isBakedAbleSnapper = foodParameters.m_CanBeBaked;
        if (!isBakedAbleSnapper) return false;

        bool isSandwich = false;
        SandwichSH sh = snapper.GetComponent<SandwichSH>();
        if (sh != null)
            isSandwich = sh.IsSandwichingAtTheMoment();
        if (isSandwich) return false;

        if (GetChangableObject(snapper) == null) return false;

        return true;
    }

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        base.ActionDown(mousePosition, index);
        // The click animation plays only when the oven is empty, and physics bodies stay disabled
        // until the Anim_EndClick event turns them back on.
        if (GetAnySnappedSnapper() == null)
        {
            m_Animator.Set("Click");
            EnablePhysicsBodies(false);
        }
    }

    protected void Anim_EndClick()
    {
        EnablePhysicsBodies(true);
    }

    public override void Snap(Snapper snapper)
    {
        base.Snap(snapper);
        // base.Snap always runs, but the bake starts only for accepted food. Bodies are disabled
        // in both cases, and Anim_BakeEnded or FinalizeAction enables them again.
        if (CanSnapOnlyObjectTest(snapper))
        {
            m_Animator.Set("Bake");
            m_Snapper = snapper;
            SoundManager.Instance.StopEveryNotLoopedAudio(transform);
            SoundManager.Instance.CreateAudio(CastleSounds.Floor2.BakeryAction, 0, false, transform);
        }
        EnablePhysicsBodies(false);
    }

    public override void Release(Snapper snapper)
    {
        base.Release(snapper);
        m_Animator.Set("TongueIn");
        SoundManager.Instance.StopEveryNotLoopedAudio(transform);
        SoundManager.Instance.CreateAudio(CastleSounds.Floor2.BakeryClose, 0, false, transform);
    }

    protected override AudioElement PlayDefaultSound(Transform snapper)
    {
        // Plays the base sound only while a bake is pending; otherwise it plays nothing and
        // returns null.
        if (m_Snapper != null)
            return base.PlayDefaultSound(snapper);
        else
            return null;
    }

    public override void ColliderEnters(PhysicsBody p)
    {
        p.GetRoot().transform.Run<Snapper>((s) =>
        {
            if (CanSnap(s))
            {
                m_EnteredSnappers.Add(s);
                if (m_EnteredSnappers.Count == 1)
                {
                    m_Animator.Set("TongueOut");
                    SoundManager.Instance.StopEveryNotLoopedAudio(transform);
                    SoundManager.Instance.CreateAudio(CastleSounds.Floor2.BakeryOpen, 0, false, transform);
                }
            }
        });
    }

    public override void ColliderExits(PhysicsBody p)
    {
        p.GetRoot().transform.Run<Snapper>((s) =>
        {
            if (m_EnteredSnappers.Remove(s) && m_EnteredSnappers.Count == 0)
            {
                m_Animator.Set("TongueIn");
                SoundManager.Instance.StopEveryNotLoopedAudio(transform);
                SoundManager.Instance.CreateAudio(CastleSounds.Floor2.BakeryClose, 0, false, transform);
            }
        });
    }

    protected ChangableObject GetChangableObject(Snapper snapper)
    {
        if (snapper != null)
        {
            for (int i = 0; i < m_Changables.Length; i++)
            {
                // Compares m_Input with the parent object's name after TruncateId, and the first
                // matching entry wins.
                if (m_Changables[i].m_Input == RegistratorNamesAndIds.TruncateId(snapper.GetParentObject().name))
                {
                    return m_Changables[i];
                }
            }
        }
        return null;
    }

    public void Anim_ObjectSwap()
    {
        // The swap runs from a coroutine after WaitForEndOfFrame, not directly inside the
        // animation event.
        StartCoroutine(SwapObjectOwnMethod());
    }

    protected void DoSwap()
    {
        if (m_Snapper != null)
        {
            ChangableObject changableObject = GetChangableObject(m_Snapper);
            // m_Snapper is cleared before Snap is called on the new food. If the baked output
            // itself passes CanSnapOnlyObjectTest, Snap sets m_Snapper again and fires "Bake" once
            // more.
            DestroyImmediate(m_Snapper.GetParentObject().gameObject);
            m_Snapper = null;
            GameObject newFoodObject = m_ObjectCreator.CreateObjectOwn(changableObject.GetSource());
            Snap(newFoodObject.GetComponent<Snapper>());
            // Makes the new object's current behaviour model finish at once.
            newFoodObject.GetComponent<BehaviourModelBase>().GetCurModel().InstantFinalization();
        }
    }

    protected IEnumerator SwapObjectOwnMethod()
    {
        yield return new WaitForEndOfFrame();
        DoSwap();
    }

    public void Anim_BakeEnded()
    {
        EnablePhysicsBodies(true);
    }

    public void Anim_ReleaseSmoke()
    {
        m_FireParticles.Play();
        m_SmokeParticles.ForEach(x => x.Play());
    }
    public void Anim_ReleaseSmokeMinor()
    {
        m_SmokeParticles.ForEach(x => x.Play());
        SoundManager.Instance.StopEveryNotLoopedAudio(transform);
        SoundManager.Instance.CreateAudio(CastleSounds.Floor2.BakeryWhistle, 0, false, transform);
    }

    protected void Anim_PlaySoundEffect()
    {
        SoundManager.Instance.StopEveryNotLoopedAudio(transform);
        SoundManager.Instance.CreateAudio(CastleSounds.ElevatorStop, 0, false, transform);
    }

    /// <summary>
    /// Can be called any number of times. The resting trigger uses fast=true so the animator jumps
    /// straight to the door state that matches whether anything is snapped. StopAllCoroutines
    /// cancels a swap that was waiting for the end of the frame.
    /// </summary>
    protected void FinalizeAction()
    {
        if (m_Snapper != null)
            DoSwap();
        SoundManager.Instance.StopEveryNotLoopedAudio(transform);
        if (GetAnySnappedSnapper() != null)
            m_Animator.Set("TongueOut", true);
        else
            m_Animator.Set("TongueIn", true);
        m_FireParticles.Stop();
        m_SmokeParticles.ForEach(x => x.Stop());
        EnablePhysicsBodies(true);
        StopAllCoroutines();
    }

    public override void PreSave()
    {
        base.PreSave();
        FinalizeAction();
    }

    public override void ResetState()
    {
        base.ResetState();
        FinalizeAction();
        // Clearing the set means the next snapper to enter opens the door again.
        m_EnteredSnappers.Clear();
    }

    protected void OnEnable()
    {
        FinalizeAction();
    }

    public override void PreLoad()
    {
        base.PreLoad();
        FinalizeAction();
    }

    public override void PostLoad()
    {
        base.PostLoad();
        FinalizeAction();
    }

    protected void EnablePhysicsBodies(bool e)
    {
        // The EnableBy key is this component's hash code, which keeps this oven's enable and
        // disable requests apart from other keys such as "Sandwitch".
        this.RunChilds<PhysicsBody>((b) => b.EnableBy(e, GetHashCode().ToString()));
    }
}

[System.Serializable]
public class ChangableObject
{
    public string m_Input;
    public List<GameObject> m_Outputs;

    public GameObject GetSource()
    {
        // The int overload of Random.Range excludes its maximum, so any index from 0 to Count-1
        // can be picked. An empty m_Outputs list throws.
        return m_Outputs[UnityEngine.Random.Range(0, m_Outputs.Count)];
    }
}

public class KepyklaAnimator : InteractableObject
{
    [SerializeField] protected Animator m_Animator;
    /// <summary>
    /// The last trigger is remembered so that Set can reset it before setting a new one, which
    /// stops a trigger that was never consumed from firing later.
    /// </summary>
    protected string m_PrevTrigger = string.Empty;

    protected override void Init()
    {
        base.Init();
        // Keeps the controller's state when the object is disabled and enabled again.
        m_Animator.keepAnimatorControllerStateOnDisable = true;
    }

    public void Set(string t, bool fast = false)
    {
        if (m_PrevTrigger != string.Empty)
            m_Animator.ResetTrigger(m_PrevTrigger);
        m_Animator.SetTrigger(t);
        m_PrevTrigger = t;
        if (fast)
        {
            // Advancing the animator by 10 seconds in a single step finishes the transition
            // immediately.
            m_Animator.Update(10f);
        }
    }
}

public class KepyklaIC : ObjectInstanceCreator
{
    /// <summary>
    /// Left empty so that clicking does not create objects; objects are created only through
    /// CreateObjectOwn.
    /// </summary>
    public override void ActionDown(Vector3 mousePosition, int index)
    {
    }

    public GameObject CreateObjectOwn(GameObject source)
    {
        return CreateObject(source);
    }
}
