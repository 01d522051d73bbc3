using System.Collections;
using System.Collections.Generic;
#if UNITY_EDITOR
using Sirenix.OdinInspector;
#endif
using UnityEngine;

public class ParticlesController : InteractableObject
{
    [SerializeField] protected float m_DisableTime = 3f;
    protected float m_Time = -1f;

    protected void OnEnable()
    {
        if (m_Time > 0f)
        {
            StartCoroutine(Method());
        }
    }

    public virtual void Enable(bool e, bool silent = false)
    {
        StopAllCoroutines();
        if (e == true)
        {
            Run<ParticleSystem>(s =>
            {
                s.EnableRenderer(true);
                s.EnableEmission(true);
                s.Play();
            });
            m_Time = -1f;
        }
        else
        {
            Run<ParticleSystem>(s =>
            {
                s.EnableEmission(false);
            });

            if (silent == true)
            {
                m_Time = -1f;
                Run<ParticleSystem>(s =>
                {
                    s.EnableRenderer(false);
                });
            }
            else
            {
                m_Time = m_DisableTime;
                StartCoroutine(Method());
            }
        }
    }

    protected IEnumerator Method()
    {
        while (m_Time > 0f)
        {
            m_Time -= Time.deltaTime;
            if (m_Time <= 0f)
            {
                Run<ParticleSystem>(s =>
                {
                    s.EnableRenderer(false);
                });
            }
            yield return null;
        }
    }

    public Dictionary<string, Color> GetColors()
    {
        Dictionary<string, Color> l = new Dictionary<string, Color>();

        Run<ParticleSystem>(s =>
        {
            l[s.name] = s.main.startColor.color;
        });

        return l;
    }
}
