/*
 * After the base toggles the chest, asks the assigned holder, if there is one, to refresh its
 * objects.
 */
using UnityEngine;

public class BathroomChestState : ChestState 
{
	[SerializeField]
    protected SkryniosUnlimitedSH m_Holder;
    
    protected override void ToggleChestSilent(bool o, bool silent)
    {
        base.ToggleChestSilent(o, silent);
        
        if(m_Holder != null)
        {
            m_Holder.RefreshObjects();
        }
    }
}
