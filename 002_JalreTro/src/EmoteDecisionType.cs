/*
 * On while a seat forbids expressions; CharacterEmotions reports itself busy.
 */
using UnityEngine;

public class EmoteDecisionType : BoolDecisionType
{
}
