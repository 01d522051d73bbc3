/*
 * Holds a per-sprite enabled flag, true by default, that callers can set and query.
 */
using UnityEngine;

public class CharacterSpriterEntity : AdvancedMonoBehaviour
{

   protected bool m_SpriteEnambled = true;

   public void Enable(bool e)
   {
       m_SpriteEnambled = e;
   }
   public bool IsEnabled()
   {
       return m_SpriteEnambled;
   }
   
}
