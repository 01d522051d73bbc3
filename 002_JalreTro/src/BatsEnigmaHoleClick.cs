/*
 * Forwards clicks on a bat hole to the linked bats action, with a short cooldown between clicks.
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
public class BatsEnigmaHoleClick : InteractableObject
{
    [SerializeField]
    protected PandoraBatsActionWait m_BatsAction;
    /// <summary>
    /// Set by each accepted click and cleared 0.2 seconds later by CooldownToggle through Invoke.
    /// Presses inside that window are ignored, including the base handling.
    /// </summary>
    private bool m_Cooldown;

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        if (!m_Cooldown)
        {
            base.ActionDown(mousePosition, index);
            m_BatsAction.BatsOnClick();
            m_Cooldown = true;
            Invoke("CooldownToggle", 0.2f);
        }
    }

    private void CooldownToggle()
    {
        m_Cooldown = false;
    }
}
