/*
 * A character seat that, on top of the character holder, poses whoever sits in it. SnapSilent sets
 * hand-busy flags, eye state, optional decision blocks and a sleeping Zzz. PlayEffects hides the
 * skirt and swaps the holder's visuals, and Release undoes each of these. PostLoad reapplies the
 * skirt and the visual state, since loading uses the silent path that skips PlayEffects.
 */
using UnityEngine;

public class SnapperHolderAnimation : SnapperHolderCharacter
{
    [SerializeField]
    protected CharacterEyesState m_Eyes;

    [SerializeField]
    protected bool m_SleepingZzz;

    [SerializeField]
    protected bool m_RightHandBusy;

    [SerializeField]
    protected bool m_LeftHandBusy;

    [SerializeField]
    protected bool m_SkirtHide;

    [SerializeField]
    protected GameObject m_UnsnappedObject;

    [SerializeField]
    protected GameObject m_SnappedObject;
 
    [SerializeField]
    protected bool m_ForbidEatDrinkEmotions;

    [SerializeField]
    protected bool m_AcceptStandardCharacter = true;

    [SerializeField]
    protected bool m_AcceptGinats = true;

    [SerializeField]
    protected bool m_LooseLegWeight;
        
    /// <summary>
    /// Starts out showing the empty-holder visual.
    /// </summary>
    protected override void Init()
    {
        base.Init();
        SetSnappedObject(false);
    }

    /// <summary>
    /// Before the base checks, filters by character kind: m_AcceptStandardCharacter false refuses
    /// objects with Character, and m_AcceptGinats false refuses objects with GiantCharacter.
    /// </summary>
    public override bool CanSnap(Snapper snapper)
    {
        if (!m_AcceptStandardCharacter)
        {
            if (snapper.GetParentObject().GetComponent<Character>() != null)
            {
                return false;
            }
        }

        if (!m_AcceptGinats)
        {
            if (snapper.GetParentObject().GetComponent<GiantCharacter>() != null)
            {
                return false;
            }
        }

        return base.CanSnap(snapper);
    }

    protected override void SnapSilent(Snapper snapper)
    {
        base.SnapSilent(snapper);
        var cj = snapper.GetParentObject();
        // Hand decisions are switched on to match this seat's busy-hand flags; objects without a
        // BehaviourDecisionBase skip this step.
        var db = cj.GetComponent<BehaviourDecisionBase>();
        if (db != null)
        {
            db.Get<LeftHandDecisionType>()?.SetOn(m_LeftHandBusy);
            db.Get<RightHandDecisionType>()?.SetOn(m_RightHandBusy);
        }

        cj.Run((CharacterEyes e) => { e.SetAnimationState(m_Eyes); });

        // With m_ForbidEatDrinkEmotions, the drink, eat and emote decision types are switched on
        // here and switched off again in Release.
        if (m_ForbidEatDrinkEmotions && db != null)
        {
            db.Get<DrinkDecisionType>()?.SetOn(true);
            db.Get<EatDecisionType>()?.SetOn(true);
            db.Get<EmoteDecisionType>()?.SetOn(true);
        }


        if (m_SleepingZzz)
        {
            snapper.RunChilds<CharacterZzz, ObjectBase>((CharacterZzz z) => { z.Enable(true); });
        }
    }

    /// <summary>
    /// The skirt and the visual swap change only here and in PostLoad, never in SnapSilent.
    /// </summary>
    public override void PlayEffects(Snapper snapper)
    {
        base.PlayEffects(snapper);
        if (m_SkirtHide)
        {
            SetSkirt(false, snapper);
        }
        SetSnappedObject(true);
    }

    /// <summary>
    /// Mirrors SnapSilent: hands off, eyes back to Auto, default expression, skirt shown, empty
    /// visual, decision blocks cleared and Zzz disabled.
    /// </summary>
    public override void Release(Snapper snapper)
    {
        base.Release(snapper);
        var j = snapper.GetParentObject();
        var c = j.GetComponent<BehaviourDecisionBase>();
        if (c != null)
        {
            c.Get<LeftHandDecisionType>()?.SetOn(false);
            c.Get<RightHandDecisionType>()?.SetOn(false);
        }

        j.Run((CharacterEyes e) => { e.SetAnimationState(CharacterEyesState.Auto); });
        j.Run((CharacterEmotions emotions)=>emotions.PlayExpressionDelayed(ExpressionType.Default, 0, false, true));

        if (m_SkirtHide)
        {
            SetSkirt(true, snapper);
        }
        SetSnappedObject(false);

        if (m_ForbidEatDrinkEmotions && c != null)
        {
            c.Get<DrinkDecisionType>()?.SetOn(false);
            c.Get<EatDecisionType>()?.SetOn(false);
            c.Get<EmoteDecisionType>()?.SetOn(false);
        }

        if (m_SleepingZzz)
        {
            snapper.RunChilds<CharacterZzz, ObjectBase>((CharacterZzz z) => { z.Enable(false); });
        }
    }

    /// <summary>
    /// Shows or hides the skeleton's skirt and enables or disables its StaticInteraction physics
    /// bodies under the key "skirt", so hiding and showing must use that same key.
    /// </summary>
    protected void SetSkirt(bool e, Snapper snapper)
    {
        snapper.GetParentObject().Run((CharacterScelet s) =>
        {
            if (s.m_Skirt != null)
            {
                s.m_Skirt.gameObject.SetActive(e);
            }
        });

        snapper.GetParentObject().RunChilds((PhysicsBody b) =>
        {
            if (b.GetBodyType() == PhysicsBodyType.StaticInteraction)
            {
                b.EnableBy(e, "skirt");
            }
        });
    }

    /// <summary>
    /// Returns the first configured state name, or "Idle" when the list is null or empty. For
    /// example, ["Sit", "Lie"] gives "Sit".
    /// </summary>
    public virtual string GetStateName()
    {
        if ((Parameters().m_StateName == null) || (Parameters().m_StateName.Length < 1))
        {
            return "Idle";
        }
        else
        {
            return Parameters().m_StateName[0];
        }
    }
    
    public DataSnapperHolderAnimation Parameters()
    {
        return this.GetConvertedParameters<DataSnapperHolderAnimation>();
    }

    /// <summary>
    /// The base PostLoad re-runs only SnapSilent, so the skirt is hidden again here for each
    /// occupant, and the visual follows whether any slot is filled.
    /// </summary>
    public override void PostLoad()
    {
        base.PostLoad();
        if (m_SkirtHide)
        {
            foreach(var s in GetSnappedSnappers())
            {
                if(s != null)
                {
                    SetSkirt(false, s);
                }
            }
        }
        SetSnappedObject(GetAnySnappedSnapper() != null);
    }

    /// <summary>
    /// True shows m_SnappedObject and hides m_UnsnappedObject, and false does the reverse; either
    /// may be left unassigned.
    /// </summary>
    protected void SetSnappedObject(bool s)
    {
        if(m_UnsnappedObject != null)
        {
            m_UnsnappedObject.SetActive(!s);
        }
        if(m_SnappedObject != null)
        {
            m_SnappedObject.SetActive(s);
        }
    }

    public override void ResetState()
    {
        base.ResetState();
        SetSnappedObject(false);
    }

    public bool IsLooseWeight()
    {
        return m_LooseLegWeight;
    }
}
