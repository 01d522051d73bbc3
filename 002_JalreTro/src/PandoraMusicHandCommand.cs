/*
 * Relays a parameterless Signal call to the assigned PandoraMusicHand.
 */
using UnityEngine;

public class PandoraMusicHandCommand : MonoBehaviour
{
    [SerializeField]
    protected PandoraMusicHand m_Hand;

    public void Signal()
    {
        m_Hand.Signal();
    }
}
