/*
 * Starts the hen's BuildCharacterMethod, passing this object's Animator, as a coroutine on this
 * component.
 */
using System.Collections;
using UnityEngine;

public class HenHatcher : InteractableObject
{
    [SerializeField] protected HatchingHen m_Hen;
    
    IEnumerator HatchEgg()
    {
        StartCoroutine(m_Hen.BuildCharacterMethod(GetComponent<Animator>()));
        yield return null;
    }
}
