/*
 * Fades a line renderer's material alpha in or out. The alpha starts at zero, and Awake begins
 * fading it in.
 */
using UnityEngine;
using System.Collections;

public class ColorDragonTemplatePartMaterial : AdvancedMonoBehaviour
{
    [SerializeField]
    protected LineRenderer  m_Line;

    protected Material      m_Material;
    protected int           m_Direction;
    protected float         m_Alpha;


    protected void Awake()
    {
        // Reading material gives this renderer its own material instance, so fading leaves other
        // renderers untouched.
        m_Material = m_Line.material;
        PassAlpha();
        SetVisible(true);
    }

    public void SetVisible( bool v )
    {
        m_Direction = v ? 1 : -1;
        // The running fade is stopped first, so the new direction continues from the current
        // alpha.
        StopAllCoroutines();
        StartCoroutine(Method());
    }

    protected IEnumerator Method()
    {
        while(true)
        {
            // Alpha changes by 3 per second, so a full fade from 0 to 1 takes about 0.33 s.
            m_Alpha = Mathf.Clamp( m_Alpha + m_Direction * 3 * Time.deltaTime, 0f, 1f );
            PassAlpha();
            if ( (m_Direction > 0 && m_Alpha >= 0.9999f) || (m_Direction < 0 && m_Alpha <= 0.0001f) )
                break;
            yield return null;
        }
    }

    protected void PassAlpha()
    {
        m_Material.color = new Color( 1f, 1f, 1f, m_Alpha );
    }
}
