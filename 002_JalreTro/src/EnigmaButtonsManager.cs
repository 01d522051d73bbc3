/*
 * Lets a button that was switched on turn off the rest of its group. TurnOff does nothing on
 * buttons that are already off, and the pressed button is skipped by reference comparison.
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
public class EnigmaButtonsManager : MonoBehaviour
{
    [SerializeField]
    protected EnigmaButton[] m_Buttons;

    public void CloseOtherButtons(EnigmaButton pressedButton)
    {
        for (int i = 0; i < m_Buttons.Length; i++)
        {
            if (m_Buttons[i] != pressedButton)
            {
                m_Buttons[i].TurnOff();
            }
        }
    }
}
