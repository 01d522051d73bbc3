/*
 * Lets a character's mouth react to food that is held over it, and eat that food when it is
 * dropped there. While pressed, edible food overlaps the mouth, its root is kept in a candidate
 * set and the parent character shows an open mouth. When the last tracked candidate leaves, the
 * default face comes back. On release, edible food is queued to shrink into the mouth, then play
 * the eat expression and particles tinted with the food's colour, while food that cannot be eaten
 * queues an angry face.
 */
using System.Collections.Generic;
using UnityEngine;

public class MouthEater : InteractableObject
{
    [SerializeField]
    public FoodMouthType m_MouthType;

    public FoodMouthType GetMouthType()
    {
        return m_MouthType;
    }

    public override void ColliderEnters(PhysicsBody p)
    {
        var go = p.GetRoot();
        // The open face is shown only while the object is held and edible; the set keeps repeated
        // enters of the same root from adding duplicates.
        StaticRun(go.transform, delegate (DynamicObject d)
        {
            if (d.IsPressed() && CanEat(go))
            {
                m_EatCandidates.Add(go);
                GetParentObject().Run<CharacterEmotions>(delegate (CharacterEmotions e) { e.PlayExpression(ExpressionType.Open, true); });
            }
        });
    }

    public override void ColliderExits(PhysicsBody p)
    {
        var go = p.GetRoot();
        // Remove is false for roots that were never tracked, so only a tracked candidate leaving
        // the mouth with the set now empty restores the default face.
        if (m_EatCandidates.Remove(go) && CanEat(go) && m_EatCandidates.Count == 0)
            GetParentObject().Run<CharacterEmotions>(delegate (CharacterEmotions e) { e.PlayExpression(ExpressionType.Default, true); });
    }

    public override void ColliderInteractsOnActionUp(PhysicsBody p, bool pInitiator)
    {
        // Only the call flagged as initiator queues an interaction; the other call returns.
        if (!pInitiator)
            return;

        var go = p.GetRoot();
        // Edible food queues EatFood, food that fails CanEat (for example while the eat decision
        // is on) queues the angry face, and anything not tagged Food queues nothing.
        if (CanEat(go))
            AddInteraction(go.transform, this, delegate () { EatFood(go); }, transform.position.z);
        else if (IsFood(go))
            AddInteraction(go.transform, this, delegate () { DelayedNegative(); }, transform.position.z);
    }

    public virtual void EatFood(GameObject go)
    {
        var behModel = go.GetComponent<BehaviourModelBase>();
        if (behModel != null)
        {
            // The colour is read before the shrink starts so that the completion callback can tint
            // the particles with it.
            var col = go.GetComponent<FoodParameters>().m_Color;
            behModel.CreatePlacementModel("ShrinkDestroy", "", new StandardMoveShrinkDestroyPlacementModelParams(transform, Vector3.zero, Vector3.zero, () =>
            {
                EatFoodParticles(col);
            }));
        }
        // Resolve runs right away, before the shrink tween has finished.
        this.Run<MouthEaterResolve>(delegate (MouthEaterResolve r) { r.Resolve(); });
    }

    public void EatFoodParticles(Color c)
    {
        GetParentObject().Run<CharacterEmotions>(delegate (CharacterEmotions e) 
        {
            // The expression's returned duration is also passed as the particle effect's time, so
            // both share one length.
            float time = e.PlayExpression(ExpressionType.Eat, false);
            PlayEatParticles(c, time);
        });
    }

    protected bool IsFood(GameObject go)
    {
        return go.CompareTag("Food");
    }

    protected virtual bool CanEat(GameObject go)
    {
        if (!IsFood(go))
            return false;
        var prms =go.GetComponent<FoodParameters>();
        if (prms == null)
            return false;
        if (!prms.CanEat(this))
            return false;
        // The character counts as busy while its eat decision is on, so a second food is refused
        // until that decision turns off.
        bool busy = false;
        GetParentObject().Run<BehaviourDecisionBase>(delegate (BehaviourDecisionBase d) 
        {
            var eat = d.Get<EatDecisionType>();
            if (eat != null)
                busy = eat.IsOn();
        });
        if (busy)
            return false;
        return true;
    }

    protected virtual void DelayedOpen()
    {
        GetParentObject().Run<CharacterEmotions>(delegate (CharacterEmotions e) { e.PlayExpression(ExpressionType.Open, false); });
    }

    protected virtual void DelayedNegative()
    {
        GetParentObject().Run<CharacterEmotions>(delegate (CharacterEmotions e) { e.PlayExpression(ExpressionType.Mad, false); });
    }

    [SerializeField]
    protected ParticleType m_EatParticle = ParticleType.Eating;
    [SerializeField]
    protected Vector3 m_EatParticleOffset;
    protected void PlayEatParticles(Color c, float time)
    {
        var child=ParticleManager.CreateEffect(m_EatParticle, m_EatParticleOffset, transform, time);
        Vector3 v = child.transform.position;
        // The effect is created at the offset under the mouth, then moved 0.5 lower in world z.
        v.z -= 0.5f;
        child.transform.position = v;
        var main = child.GetComponent<ParticleSystem>().main;
        main.startColor = c;
        var emis = child.GetComponent<ParticleSystem>().emission;
        emis.enabled = true;
    }

    public override void ResetState()
    {
        base.ResetState();
        m_EatCandidates.Clear();
    }

    /// <summary>
    /// Roots of edible, held food now overlapping the mouth; cleared by ResetState.
    /// </summary>
    protected HashSet<GameObject> m_EatCandidates = new HashSet<GameObject>();
        

}
