/*
 * Interactable that, when pressed, sends its configured command to a LockBase and plays a plastic
 * click sound. It logs an exception to analytics when the lock or the sound manager is missing.
 */
using System;
using UnityEngine;

public class PurchaseButton : PushUpInsideInteractable
{
    [SerializeField]
    protected LockBase m_Lock;
    [SerializeField]
    protected string m_Command;
    
    public override void Do()
    {
        // An inactive button ignores presses completely, including the sound.
        if(!gameObject.activeSelf)
        {
            return;
        }
        
        if(m_Lock == null)
        {
            Debug.Log(name + " error lock == null");
            AnalyticsManager.LogException(new Exception("HIDDEN. PurchaseButton.Do lock == null try to find parent"), "Name " + name);
            // Falls back to the nearest LockBase on this object or a parent and keeps it, so later
            // presses skip the search.
            m_Lock = transform.GetComponentInParent<LockBase>();
            
            if(m_Lock == null)
            {
                AnalyticsManager.LogException(new Exception("HIDDEN. PurchaseButton.Do lock == null searched in parent no luck"), "Name " + name);
            }
        }
        
        if(SoundManager.Instance == null)
        {
            AnalyticsManager.LogException(new Exception("HIDDEN. PurchaseButton.Do sound manager == null "), "Name " + name);
        }
        
        if(m_Lock != null)
        {
            m_Lock.OnCommand(m_Command);
        }
        
        // The sound plays even when no lock was found.
        if(SoundManager.Instance != null)   
        {
            SoundManager.Instance.CreateAudio(PickSounds.Plastic, 0, false, transform);
        }
    }
}
