/*
 * Spawns an object that follows the hand's finger while it is pressed. A press instantiates the
 * source prefab at the finger with z set to -39 and parents it under m_Parent. Holding moves it
 * with the finger. Releasing adds a ParticlesLifetime and drops the reference, so each press
 * creates a new object.
 */
using UnityEngine;

#pragma warning disable 0414
#pragma warning disable 0109
#pragma warning disable 0162
#pragma warning disable 0169
#pragma warning disable 0219
#pragma warning disable 1584
#pragma warning disable 1591
#pragma warning disable 1573
public class PandoraMagicHand : InteractableObject
{
    [SerializeField]
    protected GameObject m_SourcePrefab;
    [SerializeField]
    protected Transform m_Finger;
    [SerializeField]
    protected Transform m_Parent;
    protected GameObject m_Object;

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        base.ActionDown(mousePosition, index);
        Quaternion identity = Quaternion.identity;
        identity.eulerAngles = Vector3.zero;
        Vector3 vector = GameObjectHelper.SetZ(m_Finger.position, -39f);
        m_Object = Object.Instantiate(m_SourcePrefab, vector, identity);
        m_Object.transform.position = vector;
        // Setting parent through the transform keeps the world position just assigned.
        m_Object.transform.parent = m_Parent;
    }

    public override void ActionStay(Vector3 mousePosition)
    {
        base.ActionStay(mousePosition);
        m_Object.transform.position = GameObjectHelper.SetZ(m_Finger.position, -39f);
    }

    public override void ActionUp(Vector3 mousePosition)
    {
        base.ActionUp(mousePosition);
        m_Object.AddComponent<ParticlesLifetime>().Set(0f, 20f);
        m_Object = null;
    }
}
