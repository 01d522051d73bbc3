/*
 * Placeholder in the character selection panel: Create makes a new character from m_Character at
 * this position, with a fresh id and its bodies and interactables started, for the panel to take.
 */
using UnityEngine;

public class CharacterPreparator : MonoBehaviour
{
    [SerializeField]
    protected GameObject m_Character;

    public GameObject Create()
    {
        return ObjectInstanceCreator.StaticCreateObject(m_Character, transform.position, transform.rotation, 1f);
    }
}
