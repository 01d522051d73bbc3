/*
 * Harpy snapper that holds a serialized reference to a snapper holder.
 */
using UnityEngine;


public class HarpySnapper : CharacterSnapper
{
    [SerializeField]
    protected SnapperHolder m_CharacterSH;
}
