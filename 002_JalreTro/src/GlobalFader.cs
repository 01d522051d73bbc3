/*
 * Fades a full-screen cover made of mesh renderers in and out. FadeIn or FadeOut sets a direction
 * and a callback. Update then waits two frames and moves alpha by 1.5 per second, and stops and
 * invokes the callback once after alpha has sat at its limit for an extra frame. SetAlpha tints
 * every renderer under m_Fader white with the given alpha and deactivates the cover at zero, which
 * IsOn reports.
 */
using UnityEngine;

public class GlobalFader : AdvancedMonoBehaviour
{
    public static GlobalFader Instance;
    [SerializeField] protected Transform m_Fader;
    [SerializeField] protected bool m_InitialyVisible = false;
    [SerializeField] protected GameObject[] m_Logo;

    protected float m_Alpha;
    protected int m_Direction;
    protected UITweener.OnFinished m_Action;
    /// <summary>
    /// Frames to skip before a new fade starts moving.
    /// </summary>
    protected int m_Wait = 0;

    protected virtual void Awake()
    {
        InstanceStart(ref Instance);
        m_Alpha = m_InitialyVisible ? 1 : 0;
        SetAlpha(m_Alpha);
    }
    protected virtual void OnDestroy()
    {
        InstanceStop(ref Instance);
    }

    protected void SetAlpha(float a)
    {
        a = Mathf.Clamp(a, 0, 1);
        Color c = new Color(1, 1, 1, a);
        StaticRunChilds<MeshRenderer>(m_Fader,(r) =>
         {
             Material mat = r.material;
             if (mat != null)
             {
                 mat.color = c;
             }
         }
        );
        m_Fader.gameObject.SetActive(a > 0.0001f);
    }

    public virtual void FadeIn(UITweener.OnFinished action, bool logo)
    {
        m_Direction = 1;
        m_Wait = 2;
        m_Action = action; ;
        foreach (var l in m_Logo)
        {
            l.SetActive(logo);
        }
    }
    public virtual void FadeOut(UITweener.OnFinished action = null)
    {
        m_Direction = -1;
        m_Wait = 2;
        m_Action = action;
    }
    protected void Update()
    {
        if (m_Direction != 0)
        {
            if (m_Wait > 0)
            {
                m_Wait--;
                return;
            }

            float prevAlpha = m_Alpha;
            m_Alpha += m_Direction * Time.deltaTime * 1.5F;
            SetAlpha(m_Alpha);
            // Finishing needs alpha at the limit both before and after the step. At 60 fps each
            // step adds 0.025, so alpha reaches 1 after 40 frames and the callback runs one frame
            // later, with the cover drawn fully opaque.
            if (m_Direction > 0 && prevAlpha >= 1 && m_Alpha >= 1)
            {
                m_Alpha = 1;
                m_Direction = 0;
                // The callback is cleared before it is invoked, so a callback that starts a new
                // fade keeps the new action.
                UITweener.OnFinished act = m_Action;
                m_Action = null;
                act?.Invoke();
            }
            if (m_Direction < 0 && prevAlpha <= 0 && m_Alpha <= 0)
            {
                m_Alpha = 0;
                m_Direction = 0;
                UITweener.OnFinished act = m_Action;
                m_Action = null;
                act?.Invoke();
            }
        }
    }
    public bool IsOn()
    {
        return m_Fader.gameObject.activeSelf;
    }
    /// <summary>
    /// Fades out GlobalFader.Instance and unloads the "Preloader" scene when the fade ends; does
    /// nothing if there is no instance.
    /// </summary>
    public static void FadeOutAndDestroy()
    {
        if (Instance != null)
        {
            Instance.FadeOut(
                () =>
                {
                    UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync("Preloader");
                }
            );
        }
    }
}
