/*
 * Lets a hen hatch eggs tagged HatchableEgg into new characters. An egg counts only while it is
 * held over the hen, and releasing it there parents it to the Hatcher child, slides it into place
 * and fires the "Hatch" trigger. RollDownEgg then plays one of four roll animations, and
 * BuildCharacterMethod or BuildCharacterIfInProgress spawns the character from the egg's
 * ObjectInstanceCreator and destroys the egg. m_ActiveEgg is the shared lock: while it is set,
 * clicks and new drops are ignored. PreSave and OnEnable finish any hatch silently, so the hen
 * never keeps an egg mid-hatch.
 */
using System.Collections;
using System.Collections.Generic;
using SOEnums.Enum;
using UnityEngine;


public class HatchingHen : InteractableObject
{
    [SerializeField] protected StaticHint m_Hint;
    
    /// <summary>
    /// The egg being hatched. While it is non-null, ActionDown, RefreshEnters and
    /// ColliderInteractsOnActionUp do nothing, until BuildCharacterIfInProgress clears it.
    /// </summary>
    private Transform m_ActiveEgg;
    /// <summary>
    /// Eggs overlapping the hen that were held when they entered; its count decides the EggOverHen
    /// flag.
    /// </summary>
    private List<Transform> m_Egg = new List<Transform>();
    
    public Animator[] m_AnimatorsCurtains;

    /// <summary>
    /// Picks the next Hatcher trigger, Move1 to Move4, and cycles 1, 2, 3, 4, 1.
    /// </summary>
    private int m_RollAnimCounter = 1;
    private Animator m_Animator;
    private Transform m_RollStart;
    private Transform m_RollEnd;
    private Transform m_Hatcher;

    protected override void Init()
    {
        base.Init();
        m_Animator = GetComponent<Animator>();
        m_RollStart = transform.Find("RollStart");
        m_RollEnd = transform.Find("RollEnd");
        m_Hatcher = transform.Find("Hatcher");
    }

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        // Clicks are ignored while an egg is hatching.
        if (m_ActiveEgg == null)
        {
            base.ActionDown(mousePosition, index);
            
            // find first hen emotions
            this.Run<HatchEmotions>(e => e.PlayExpression(ExpressionType.Wow, false, false, 1));

            
            m_Animator.SetTrigger("Clicked");

            if (m_Hint != null) m_Hint.StartHint();
        }
    }
    
    public override void ColliderEnters(PhysicsBody p)
    {
        var anim = p.GetRoot();
        // Only an egg still being dragged (IsPressed) is counted, so an egg that merely drifts in
        // does not raise EggOverHen.
        if (anim.CompareTag("HatchableEgg") && anim.GetComponent<DynamicObject>().IsPressed())
        {
            m_Egg.Add(anim.transform);
            
            RefreshEnters();
        }
    }

    protected void RefreshEnters()
    {
        if (m_ActiveEgg == null)
        {
            if (m_Egg.Count > 0)
            {
                    
                
                m_Animator.SetBool("EggOverHen", true);
                alvitroLog.SpecialObjectLog("hen");
                this.Run<HatchEmotions>(e => e.PlayExpression(ExpressionType.Wow, false, false, 1));
            }
            else
            {
                m_Animator.SetBool("EggOverHen", false);
            }
        }
    }

    public override void ColliderExits(PhysicsBody p)
    {
        var anim = p.GetRoot();
        // Remove returns false for an egg that was never counted, so its exit causes no refresh.
        if (anim.CompareTag("HatchableEgg") && m_Egg.Remove(anim.transform))
        {
            RefreshEnters();
        }
    }
        
    public override void ColliderInteractsOnActionUp(PhysicsBody p, bool pInitiator)
    {
        if (m_ActiveEgg == null)
        {
            GameObject anim = p.GetRoot();
            // Only an egg that entered while held can be hatched.
            if (m_Egg.Contains(anim.transform))
            {
                
                // Passing false only stops the Cluck and Blink loops and starts nothing.
                AutoBehaviouEnable(false);

                // Reparenting makes the zero local-position tween land the egg on the Hatcher, and
                // the Hatcher's Move animations carry it.
                anim.transform.parent = m_Hatcher;
                SoundManager.Instance.CreateAudio(CastleSounds.Floor1.HenActivate, 0, false, transform);
                TweenAdaptive.Begin(anim).Stop().LocalPosition(Vector3.zero, 0.3f).FinishMethod(null).Go();
                                 
                
                m_Animator.SetTrigger("Hatch");
                
                m_ActiveEgg = anim.transform;

                if (m_Hint!=null) m_Hint.Forget();
                HintsManager.Instance.FinalizeKey("EggDynamic");
            }
        }
    }

    public void AnimateMouth()
    {
        m_Animator.SetTrigger("Cluck");
    }
    public void PlayCurtainAnimation()
    {
        foreach (Animator anim in m_AnimatorsCurtains)
        {
            anim.SetTrigger("ToggleCurtains");
        }

    }
    public void RollDownEgg()
    {
        m_Animator.SetBool("EggOverHen", false);
        if (m_ActiveEgg != null)
        {
            SoundManager.Instance.CreateAudio(CastleSounds.Floor1.EggHatch, 0, false, transform);
            // Example: with the counter at 4 this fires "Move4" and the counter wraps back to 1.
            m_Hatcher.GetComponent<Animator>().SetTrigger("Move" + m_RollAnimCounter);
            m_RollAnimCounter++;
            if (m_RollAnimCounter>4)m_RollAnimCounter=1;
        }
    }
    
    protected void AutoBehaviouEnable(bool e)
    {
        // StopAllCoroutines runs first, so enabling twice restarts the loops instead of running
        // two copies of each.
        StopAllCoroutines();
        if (e)
        {
            StartCoroutine(Cluck());
            StartCoroutine(Blink());
            
        }
    }
    
    IEnumerator Cluck()
    {
        while (true)
        {
            int n = Random.Range(8, 16);
            yield return new WaitForSeconds(n);
            this.Run<HatchEmotions>(e => e.PlayExpression(ExpressionType.Wow, false, false, 1));
        }
    }
    IEnumerator Blink()
    {
        while (true)
        {
            int n = Random.Range(4, 8);
            yield return new WaitForSeconds(n);
            m_Animator.Play("Blink", 2, 0);
        }
    }
            
    public IEnumerator BuildCharacterMethod(Animator animator)
    {
        if (m_ActiveEgg != null)
        {
            // Unparents the egg before the wait so it stays put while the given animator returns
            // to Idle.
            m_ActiveEgg.transform.parent = null;
            animator.Play("Idle", 0, 0);
            yield return new WaitForSeconds(0.75f);
            // Passing false lets the PostDrag placement model run normally instead of finishing at
            // once.
            var anim = BuildCharacterIfInProgress(false);
            if (anim != null)
            {
                StaticRunChildsObjectScope<AchievementMarker>(anim.transform, delegate(AchievementMarker x) { 
                    x.StartAchievement(
                        SOEnums.Enum.AchievementType.CharacterCreation);
                });
            }

        }
    }

    public GameObject BuildCharacterIfInProgress(bool silent)
    {
        if (m_ActiveEgg != null)
        {
            GameObject anim = m_ActiveEgg.GetComponent<ObjectInstanceCreator>().CreateObject();

            anim.transform.position = m_ActiveEgg.position;
            anim.transform.localEulerAngles = Vector3.zero;
            // The new character starts at the egg's world position with zero scale and rotation.
            anim.transform.localScale = Vector3.zero;

            StaticRunChilds<BehaviourModelBase>(anim.transform, (b) =>
            {
                var pm = b.CreatePlacementModel("PostDrag");
                // In silent mode the placement is finished instantly, with no animated arrival.
                if (silent) pm.InstantFinalization();
            });

            GameObject eggObj = m_ActiveEgg.gameObject;

            GameObjectHelper.SafeDestroyObject(eggObj, false);
            
            m_ActiveEgg = null;
            // Runs after m_ActiveEgg is cleared, so EggOverHen again reflects any eggs still held
            // over the hen.
            RefreshEnters();
            
            AutoBehaviouEnable(true);
            return anim;
        }

        // Returns null when nothing is hatching, so PreSave and OnEnable can call this
        // unconditionally.
        return null;
    }
    
    public override void PreSave()
    {
        BuildCharacterIfInProgress(true);
    }
    
    protected void OnEnable()
    {
        BuildCharacterIfInProgress(true);
    }
    
    public override void ResetState()
    {
        base.ResetState();
        // Restarts the idle cluck and blink loops after a reset.
        AutoBehaviouEnable(true);

    }
}
