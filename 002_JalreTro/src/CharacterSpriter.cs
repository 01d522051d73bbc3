/*
 * Returns the CharacterSpriterEntity on a sprite renderer's object, adding one first if absent, so
 * repeated calls never create duplicates.
 */
using UnityEngine;

public class CharacterSpriter : SpriteToMeshOptimization
{
    public static CharacterSpriterEntity AddSpriteEntity(SpriteRenderer sr)
    {
        var spriterEntity = sr.GetComponent<CharacterSpriterEntity>();
        if (spriterEntity == null)
        {
            spriterEntity = sr.gameObject.AddComponent<CharacterSpriterEntity>();
        }

        return spriterEntity;

    }
}
