/*
 * Sets the renderer's sprite to the array entry at the given index; the index must lie inside the
 * array.
 */
using UnityEngine;

public class AnimSpriteChangeWithEvent : MonoBehaviour
{
    [SerializeField]
    protected Sprite[] m_AnimSprites;
    [SerializeField]
    protected SpriteRenderer m_SpriteRender;

    public void ChangeSprite(int n)
    {
        m_SpriteRender.sprite = m_AnimSprites[n];
    }
}
