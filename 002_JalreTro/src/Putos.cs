/*
 * One spot on a character. Active switches its type, plays a sound and an emotion, attaches a
 * per-type animator, then fades alpha and scale toward their targets in coroutines. While the spot
 * is on, AutoUpdateMethod drives the animator and switches the spot off when its lifetime ends.
 */
using UnityEngine;
using System.Collections;

public class Putos : InteractableObject 
{
    [SerializeField]
    protected float m_ScaleMul = 1;
    protected PutosSpriteType m_Type = PutosSpriteType.None;

    protected Vector3 m_InitialScale;

    protected SpriteRenderer m_Sprite;
    protected Color32 m_Color = Color.white;

    protected float m_Scale;
    protected float m_ScaleTarget;
    protected Vector3 m_CurScale;

    protected float m_Alpha;
    protected float m_AlphaTarget;

    protected PutosSpriteUpdateBase m_Update;

    protected BubblesEffect m_Parent;

    protected int m_TextureId;

    public override void Start()
    {
        // A tiny random z offset gives overlapping spots distinct depths, and a random roll varies
        // their look.
        transform.localPosition += new Vector3(0, 0, Random.Range(-0.001f, 0.001f));
        transform.localEulerAngles = new Vector3(0, 0, Random.Range(0, 360));
        m_InitialScale = transform.localScale;
        m_Sprite = GetComponent<SpriteRenderer>();
        // The hash of the texture assigned in the editor is kept as the PutosManager lookup key,
        // because m_Sprite.sprite is replaced afterwards.
        m_TextureId = m_Sprite.sprite.texture.GetHashCode();
        InitialValues();
    }

    public SpriteRenderer GetSprite()
    {
        return m_Sprite;
    }

    protected void InitialValues()
    {
        m_Sprite.sprite = PutosManager.Instance.GetSprite(PutosSpriteType.Putos, m_TextureId);

        // Off state: half the Putos scale and alpha 0, which also disables the renderer.
        float s = 0.5f*PutosManager.Instance.GetScale(PutosSpriteType.Putos, m_TextureId);
        SetScale(s);
        m_Scale = m_ScaleTarget = s;
        SetAlpha(0);
        m_Alpha = m_AlphaTarget = 0;
        m_Type = PutosSpriteType.None;
        m_Update = null;
    }

    public void SetParent(BubblesEffect p)
    {
        m_Parent = p;
    }

    protected void OnEnable()
    {
        // m_Sprite is null until Start, so this only runs on re-enable. Coroutines stop on
        // disable, so values snap to their targets, and a spot that is on gets a fresh lifetime.
        if(m_Sprite != null)
        {
            m_Alpha = m_AlphaTarget;
            SetAlpha((byte)(m_Alpha + 0.5f));
            m_Scale = m_ScaleTarget;
            SetScale(m_Scale);
            if (m_Type != PutosSpriteType.None)
            {
                StartCoroutine(AutoUpdateMethod());
            }
        }
    }

    public void Active(PutosSpriteType t)
    {
        bool toOn = t != PutosSpriteType.None;
        // True whenever t differs from the current type, so repeating the same type, or passing
        // None while already off, does nothing.
        if (((m_Type != PutosSpriteType.None) != toOn) || (m_Type != t))
        {
            StopAllCoroutines();
            if (toOn)
            {
                SoundManager.Instance.CreateAudio(ForestSounds.Putos, 0, false, transform, true, new AudioPitch(Random.Range(1.1f, 2)));

                m_Parent.Run((CharacterEmotions ce) =>
                {
                    ce.PlayExpression(PutosManager.Instance.GetEmotion(t), false, false, 1f);
                });

                if (m_Update != null)
                    m_Update.Destruct(this);
                m_Update = null;
                m_Type = t;
                // Only Hearts, Web and Flys get an animator, and Flys reuses the web twitch. The
                // previous animator is destructed first so it can restore what it changed.
                switch (m_Type)
                {
                    case PutosSpriteType.Hearts:
                        m_Update = new PutosSpriteHearts();
                        break;
                    case PutosSpriteType.Web:
                        m_Update = new PutosSpriteWeb();
                        break;
                    case PutosSpriteType.Flys:
                        m_Update = new PutosSpriteWeb();
                        break;
                }
                if (m_Update != null)
                    m_Update.Init(this);

            }
            else
            {
                // Turning off keeps m_Update, so its CalcScale still shapes the shrinking scale;
                // it is destructed only when the spot is next turned on.
                m_Type = PutosSpriteType.None;
            }

            if (toOn)
            {
                m_Sprite.sprite = PutosManager.Instance.GetSprite(t, m_TextureId);
            }



            // Alpha runs on a 0 to 255 scale; at 300 per second, a full fade takes about 0.85 s.
            m_AlphaTarget = toOn ? 255 : 0;
            StartCoroutine(AlphaMethod());

            // On targets the full manager scale and off targets half of it; at 0.7 per second,
            // going from 0.5 to 1 takes about 0.7 s.
            m_ScaleTarget = toOn ? 1f: 0.5f;
            m_ScaleTarget *= PutosManager.Instance.GetScale(t, m_TextureId);
            StartCoroutine(ScaleMethod());

            if (toOn)
            {
                StartCoroutine(AutoUpdateMethod());
            }
        }
    }

    public override void ResetState()
    {
        StopAllCoroutines();
        InitialValues();
    }

    public PutosSpriteType GetSpriteType()
    {
        return m_Type;
    }

    public bool IsOn()
    {
        return m_Type != PutosSpriteType.None;
    }

    protected IEnumerator AutoUpdateMethod()
    {
        // The integer overload is used, so the lifetime is a whole number from 42 to 64 seconds.
        float time = Random.Range(42, 65);
        while (time > 0)
        {
            time -= Time.deltaTime;
            if (m_Update != null)
                m_Update.Update(this);
            yield return null;
        }
        Active(PutosSpriteType.None);
        m_Parent?.RefreshParticles();
    }

    public void RefreshScale()
    {
        Vector3 s = m_CurScale;
        if (m_Update != null)
            s = m_Update.CalcScale(s);
        // The factor 2 maps the off scale of 0.5 to 1 and the on scale of 1 to 2, before MulVector
        // with m_InitialScale.
        transform.localScale = (2.0f * s).MulVector(m_InitialScale);
    }

    protected void SetScale(float s)
    {
        m_CurScale = new Vector3(s,s,1);
        RefreshScale();
    }

    protected IEnumerator ScaleMethod()
    {
        
        while (true)
        {
            if (m_Scale == m_ScaleTarget)
                break;

            m_Scale = Mathf.MoveTowards(m_Scale, m_ScaleTarget, 0.7f*Time.deltaTime);

            SetScale(m_Scale);

            yield return null;
        }
    }

    protected void SetAlpha(byte a)
    {
        // Full alpha is capped by the 0.85 factor, so 255 becomes 216; the renderer is hidden at
        // 0.
        a = (byte)(0.85f*a);
        m_Color.a = a;
        m_Sprite.color = m_Color;
        m_Sprite.enabled = a > 0;
    }

    protected IEnumerator AlphaMethod()
    {
        while (true)
        {
            if (m_Alpha == m_AlphaTarget)
                break;

            m_Alpha = Mathf.MoveTowards(m_Alpha, m_AlphaTarget, 300*Time.deltaTime);

            SetAlpha((byte)(m_Alpha + 0.5f));

            yield return null;
        }
    }
}
