/*
 * Supplies the selection width and GUI position offset of a draggable object from the
 * CharacterBase parameters on the same GameObject.
 */
using UnityEngine;

public class ObjectDragger : InteractableObject
{
	public virtual float GetSelectionWidth()
	{
		CharacterBase parameters = GetComponent<CharacterBase>();
		
		return parameters.Parameters().m_WidthInGUI;
	}
	
	public virtual Vector3 GetSelectionPositionDecenter()
	{
		CharacterBase parameters = GetComponent<CharacterBase>();
		
		// The GUI correction minus the body bottom offset, scaled by the object's GUI scale; it
		// needs both CharacterBase and ObjectBottom on this object.
		return (parameters.Parameters().m_PositionInGUICorrection - GameObjectHelper.MulVector(GetComponent<ObjectBottom>().GetOffset(ObjectBottomType.Body), CharacterSelectorPlacementModel.GetScaleInGui(this, false)));
	}
}
