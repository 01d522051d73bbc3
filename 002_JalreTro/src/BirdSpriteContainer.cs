/*
 * Flipbook-animates a sprite renderer at 10 × speed frames per second, wrapping at the end. The
 * clamp guards the index against float rounding at the wrap.
 */
using UnityEngine;

public class BirdSpriteContainer : MonoBehaviour
{
    [SerializeField]
    protected Sprite[] m_Sprites;

    [SerializeField]
    protected SpriteRenderer m_Renderer;

    protected float m_Speed;

    protected float m_Time;

    public void SetSpeed(float s)
    {
        m_Speed = s;
    }

    private void Update()
    {
        m_Time += 10f * m_Speed * Time.deltaTime;
        m_Time %= m_Sprites.Length;

		int index = Mathf.Clamp((int)m_Time, 0, m_Sprites.Length - 1);
		m_Renderer.sprite = m_Sprites[index];
    }
}
