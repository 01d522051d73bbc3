/*
 * A gift dispenser that shuffles its list of possible objects once at start with 60 random swaps.
 * It checks for a refill on one fixed frame in five, offset by a per-object hash so instances
 * spread their checks. After each refill it enables physics on everything under its exchange
 * transform.
 */
using UnityEngine;

public class XMasSock : ExchangeObjectInstanceCreator
{
    protected override void Init()
    {
        base.Init();
        for (int i = 0; i < 60; ++i)
        {
            // The list must not be empty, since both indices are taken modulo its count.
            int pos1 = Random.Range(0, 100000) % m_PossibleObjectsToCreate.Count;
            int pos2 = Random.Range(0, 100000) % m_PossibleObjectsToCreate.Count;
            GameObject obj = m_PossibleObjectsToCreate[pos1];
            m_PossibleObjectsToCreate[pos1] = m_PossibleObjectsToCreate[pos2];
            m_PossibleObjectsToCreate[pos2] = obj;
        }
    }

    protected override void FixedUpdate()
    {
        if ((AdvancedTime.Instance.GetFixedFrame() + m_Hash) % 5 == 0)
        {
            AddObjectIfNeeded();
        }
    }

    protected override void AddObjectIfNeeded(bool silent = false)
    {
        base.AddObjectIfNeeded(silent);
        StaticRunChilds<PhysicsBody>(m_ExchangeTransform, b =>
        {
            // The key passed is this object's hash code as text.
            b.EnableBy(true, this.GetHashCode().ToString());
        });
    }
}
