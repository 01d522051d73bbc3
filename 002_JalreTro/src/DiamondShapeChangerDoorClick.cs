/*
 * Toggles the shape changer's door when clicked, but never while a change is running, and plays
 * the close or open sound chosen from the door's state after the toggle.
 */
using UnityEngine;

public class DiamondShapeChangerDoorClick : InteractableObject
{
    [SerializeField] protected DiamondShapeChanger m_Changer;
    [SerializeField] protected DiamondShapeChangerDoor m_Door;

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        base.ActionDown(mousePosition, index);

        if(!m_Changer.IsInProcess()) {
            m_Door.ToggleOn();
            SoundManager.Instance.CreateAudio(m_Door.IsOn() ? MountainSounds.Floor1.DiamondMachineClose : MountainSounds.Floor1.DiamondMachineOpen, this.transform);
        }
    }
}
