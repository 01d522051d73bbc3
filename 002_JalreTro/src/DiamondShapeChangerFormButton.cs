/*
 * Button that steps the shape changer's target shape by m_Delta on press, ignored while a change
 * runs, and scales itself to 0.85 until release.
 */
using UnityEngine;

public class DiamondShapeChangerFormButton : InteractableObject
{
    /// <summary>
    /// The sign sets both the step and the icon slide direction; SetShapeType wraps the result.
    /// </summary>
    [SerializeField] protected int m_Delta = 1;
    [SerializeField] protected DiamondShapeChanger m_Changer;
    [SerializeField] protected Transform m_Button;

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        base.ActionDown(mousePosition, index);

        SoundManager.Instance.CreateAudio(PickSounds.Plastic, 0f, false, this.transform);
        m_Button.localScale = new Vector3(0.85f, 0.85f, 1f);

        if (!m_Changer.IsInProcess()) {
            m_Changer.SetShapeType(m_Changer.GetShapeType() + m_Delta);
        }
    }
    public override void ActionUp(Vector3 mousePosition)
    {
        base.ActionUp(mousePosition);

        m_Button.localScale = new Vector3(1f, 1f, 1f);
    }
}
