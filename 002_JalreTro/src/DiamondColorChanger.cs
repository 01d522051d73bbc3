/*
 * An alchemy vat that holds one diamond and recolours it. A bottle calls ChangeColor with target
 * water colours and a colour enum; it stores them, plays a sound and queues the change animation
 * followed by idle. TweenColors blends the water and particle colours from what is shown to the
 * target, and Change repaints the snapped diamond when its colour differs. Snapping a new diamond
 * first releases any held one, and plays a snap-change animation when a repaint is possible. Saved
 * state keeps the target colours and enum, and loading paints them straight on.
 */
using System.Collections;
using UnityEngine;

public class DiamondColorMicroSaveData : StateMicroSaveData
{
    public uint FrontColor;
    public uint BackColor;
    public int EnumColor;
}

public class DiamondColorChanger : DiamondSnapperHolder
{
    [SerializeField]
    protected MeshRenderer m_FrontWater;
    [SerializeField]
    protected MeshRenderer m_BackWater1;
    [SerializeField]
    protected MeshRenderer m_BackWater2;
    [SerializeField]
    protected ParticleSystem m_Bubbles;
    [SerializeField]
    protected ParticleSystem m_Steam;
    [SerializeField]
    protected new Animation m_Animation;

    /// <summary>
    /// When true, ResetProcess completes the change at once and clears the flag; IsInProgress
    /// reports it to bottles.
    /// </summary>
    private bool m_InProcess = false;

    private Color m_Color;
    private Color m_ColorFront, m_ColorBack;
    private Color m_CurrentFrontColor, m_CurrentBackColor;
    /// <summary>
    /// Target colour; it is Blue until a bottle or loaded state sets it, so a blue diamond is left
    /// as it is before then.
    /// </summary>
    private Diamond.DiamondColors m_ColorEnum = Diamond.DiamondColors.Blue;

    private const string m_IdleAnimation = "IdleAnimation";
    private const string m_ChangeAnimation = "ChangeAnimation";
    private const string m_SnapChangeAnimation = "SnapChangeAnimation";



    public override void Snap(Snapper snapper)
    {
        // Every held diamond is released first, so the vat holds at most one.
        foreach(var s in GetSnappedSnappers())
        {
            if (s != null)
            {
                ForcedRelease(s);
            }
        }
        
        base.Snap(snapper);
    }

    public void ChangeColor(Color colorFront, Color colorBack, Diamond.DiamondColors colorEnum)
    {
        SoundManager.Instance.CreateAudio(MountainSounds.Floor1.LabAlchemy, 0, false, transform);

        m_InProcess = true;
        m_ColorEnum = colorEnum;
        m_ColorFront = colorFront;
        m_ColorBack = colorBack;
        // Start colours are read from the materials so the blend begins from what is visible; back
        // water 2 always gets the same colour as back water 1, so one read covers both.
        m_CurrentFrontColor = m_FrontWater.material.color;
        m_CurrentBackColor = m_BackWater1.material.color;
        m_Animation.CrossFade(m_ChangeAnimation);
        // Idle is queued to start once the change clip ends.
        m_Animation.CrossFadeQueued(m_IdleAnimation);
    }

    public void TweenColors()
    {
        StartCoroutine(ColorChangeRoutine());
    }

    public void Change()
    {
        m_InProcess = false;
        if (CanChange())
        {
            ChangeDiamond();
        }
    }

    public void Effects()
    {
        if (GetAnySnappedSnapper() != null)
        {
            // Smoke appears 0.6 above the vat and 5 toward negative z, and is shrunk to half
            // scale.
            var particle = ParticleManager.CreateEffect(ParticleType.MNT_CannonSmoke, transform.position + new Vector3(0, 0.6f, -5), 2);
            particle.transform.localScale = Vector3.one * 0.5f;
            RunChildsObjectScope<AchievementMarker>(m => 
            {
                m.StartAchievement(AchievementType.SimpleAchievement, 0.5f);
            });
        }
    }

    public void SoundEffects()
    {
        if (GetAnySnappedSnapper() != null)
        {
            PlayDefaultSound();
        }
    }

    private IEnumerator ColorChangeRoutine()
    {
        float time = 0.0f;
        while (time < 1.0f)
        {
            ChangeObjectsColor(Color.Lerp(m_CurrentFrontColor, m_ColorFront, time), Color.Lerp(m_CurrentBackColor, m_ColorBack, time));
            // Time goes up at double rate, so the blend takes about 0.5 seconds, with each wait
            // lasting about one frame's delta.
            time += Time.deltaTime * 2;
            yield return new WaitForSeconds(Time.deltaTime);
        }
    }

    private void ChangeDiamond()
    {
        var diamond = GetAnySnappedSnapper().GetComponent<Diamond>();
        // Only the colour changes; the shape is kept, and the size lives on the scale transform,
        // which CreateDiamond leaves alone.
        diamond.CreateDiamond(diamond.GetShape(), m_ColorEnum);
    }

    public override void PlayEffects(Snapper snapper)
    {
        base.PlayEffects(snapper);
        // Skipped when there is no diamond, no Diamond component, or the colour already matches.
        if (CanChange())
        {
            m_Animation.CrossFade(m_SnapChangeAnimation);
            m_Animation.CrossFadeQueued(m_IdleAnimation);
        }
    }

    protected override GameObject PlayDefaultParticles(Transform snapper)
    {
        if (Parameters().m_Effect != ParticleType.Null)
        {
            var ob = ParticleManager.CreateEffect(Parameters().m_Effect, snapper.position - Vector3.forward, 2);
            StaticRunChilds<ParticleSystem>(ob.transform, x =>
            {
                // Particles take the back water's current colour so the effect matches the vat.
                x.SetStartColor(m_BackWater1.material.color);
            });
            return ob.gameObject;
        }
        return null;
    }

    private bool CanChange()
    {
        if (GetAnySnappedSnapper() == null) return false;
        var diamond = GetAnySnappedSnapper().GetComponent<Diamond>();
        if (diamond == null) return false;
        // A matching colour leaves nothing to do, so there is no snap-change animation and no
        // repaint.
        if (diamond.GetColor() == m_ColorEnum) return false;
        return true;
    }

    private void ChangeObjectsColor(Color colorFront, Color colorBack)
    {
        m_FrontWater.material.color = colorFront;
        m_BackWater1.material.color = colorBack;
        m_BackWater2.material.color = colorBack;

        m_Bubbles.SetStartColor(colorBack);
        m_Steam.SetStartColor(colorBack);
    }

    public override void PreSave()
    {
        base.PreSave();
        // A running change is completed before saving so the stored colours are final, and the
        // animation goes back to idle.
        ResetProcess();
        m_Animation.Play(m_IdleAnimation);
    }

    private void ResetProcess()
    {
        if (m_InProcess)
        {
            StopAllCoroutines();
            // Jumps to the target colours instead of finishing the blend, then ends the change as
            // the animation's Change event would.
            ChangeObjectsColor(m_ColorFront, m_ColorBack);
            Change();
        }
    }

    void OnDisable()
    {
        // Disabling also completes any change in progress at once.
        ResetProcess();
    }

    void OnEnable()
    {
        m_Animation.Play(m_IdleAnimation);
    }

    public override StateMicroSaveData GetState()
    {
        return new DiamondColorMicroSaveData()
        {
            FrontColor = ColorConverter.Convert(m_ColorFront),
            BackColor = ColorConverter.Convert(m_ColorBack),
            EnumColor = (int)m_ColorEnum
        };
    }

    public bool IsInProgress()
    {
        return m_InProcess;
    }

    public override void ApplyState(StateMicroSaveData data)
    {
        var diamondData = (DiamondColorMicroSaveData)data;
        m_ColorEnum = (Diamond.DiamondColors)diamondData.EnumColor;
        m_ColorFront = ColorConverter.Convert(diamondData.FrontColor);
        m_ColorBack = ColorConverter.Convert(diamondData.BackColor);
        // Loading paints the colours at once, with no sound or animation and no repaint of the
        // diamond.
        ChangeObjectsColor(m_ColorFront, m_ColorBack);
    }
}
