using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Perfume bottle that, while held, sprays every 40th frame and makes one nearby character show
/// pleasure per spray. Each character reacts only once per press, and release clears the set of
/// characters.
/// </summary>
public class Parfume : EnableParticlesOnDown
{
    [SerializeField]
    protected PhysicsSingleCircle m_ParfumeCircle;
    protected HashSet<CharacterEmotions> m_ParfumedCharacters = new HashSet<CharacterEmotions>();

    public override void ActionStay(Vector3 mousePosition)
    {
        base.ActionStay(mousePosition);
        // At 60 fps a spray happens about every 0.67 s.
        if (AdvancedTime.Instance.GetFrame() % 40 == 0)
            Spray();
    }

    public override void ActionUp(Vector3 mousePosition)
    {
        base.ActionUp(mousePosition);

        m_ParfumedCharacters.Clear();
    }

    protected virtual void Spray()
    {
        // Only click-type bodies that overlap the spray circle count.
        List<PhysicsBody> collisions = PhysicsBroadphase.Instance.GetCollisionsList(m_ParfumeCircle, PhysicsBodyType.Click);

        // Sorted by ascending z, so the lowest-z character is tried first.
        collisions.Sort((PhysicsBody e1, PhysicsBody e2) => { return e1.transform.position.z.CompareTo(e2.transform.position.z); });

        foreach (PhysicsBody pb in collisions)
        {
            CharacterEmotions c = pb.GetRoot().GetComponent<CharacterEmotions>();

            if (c != null)
            {
                if (!m_ParfumedCharacters.Contains(c))
                {
                    c.PlayExpression(ExpressionType.Pleasure);
                    m_ParfumedCharacters.Add(c);
                    // Returns after the first new character, so only one character reacts per
                    // spray.
                    return;
                }
            }
        }
    }

    public override void ResetState()
    {
        base.ResetState();

        m_ParfumedCharacters.Clear();
    }
}
