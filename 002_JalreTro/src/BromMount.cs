 /*
  * Refuses mounting while anything is snapped to the holder. For a Character or GiantCharacter
  * rider it also refuses a CharacterHarpy, or any rider whose behaviour model holds a non-empty
  * lock session. Everything else is left to the base check.
  */
 using UnityEngine;

/// <summary>
/// Маунт броненосца - нельзя сесть, если на нём уже что-то прикреплено или персонаж занят
/// </summary>
public class BromMount : ScateboardMount
{
	[SerializeField] protected SnapperHolder m_SnapperHolder;

	/// <param name="ct"></param>
	/// <returns></returns>
	public override bool CanBeMounted(CharacterTrigger ct)
	{
		if (m_SnapperHolder.GetAnySnappedSnapper() != null)
		{
			return false;
		}
		
		CharacterBase inChar = ct.GetParentCharacter();
		if (inChar is Character || inChar is GiantCharacter)
		{
			if (inChar is CharacterHarpy)
			{
				return false;
				
			}
			
			string characterLockFlag = inChar.GetComponent<BehaviourModelBase>().GetLockSession();
			// если в процессе обработки - его нельзя брать
			if (characterLockFlag != string.Empty)
			{
				return false;
			}
		}

		return base.CanBeMounted(ct);
	}
}
