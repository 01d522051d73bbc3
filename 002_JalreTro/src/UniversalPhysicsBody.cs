/*
 * Serialized settings for a physics body plus a root lookup; Convert just runs Init, which
 * subclasses override.
 */
using UnityEngine;

public class UniversalPhysicsBody : AdvancedMonoBehaviourWithInit
{
	[SerializeField]
	protected bool m_Dynamic;
    [SerializeField]
    protected GameObject m_Root;
    [SerializeField]
    protected bool m_Click;
    [SerializeField]
    protected bool m_Mount;
    [SerializeField]
    protected bool m_SnapperHolder;
    [SerializeField]
    protected bool m_Snapper;
    [SerializeField]
    protected bool m_DynamicInteration;
    [SerializeField]
    protected bool m_StaticInteraction;

    /// <summary>
    /// Falls back to this object when no root is set, so callers always get a GameObject.
    /// </summary>
    public GameObject GetRoot()
    {
        if (m_Root == null)
        {
            return this.gameObject;
        }
        return m_Root;
    }

    public void Convert()
    {
        Init();
    }
}
