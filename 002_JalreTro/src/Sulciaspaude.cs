/*
 * Juicer that pours a coloured liquid into whatever sits in its output holder. The first click
 * pours the preset colour; after that it accepts only snapped food and pours that food's colour.
 * PlayPouring starts a coroutine that runs the stream for two seconds, then FinalizeAction stops
 * the sound and particles, hides the contents and snaps the animation to its end. Saved state
 * holds the first-use flag and the colour packed into a uint.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SulciaspaudeMicroSaveData : StateMicroSaveData
{
    public bool First;
    public uint Color;
}

public class Sulciaspaude : SnapperHolderDestroy
{
    [SerializeField]
    protected Color m_Color;
    [SerializeField]
    protected ParticleSystem m_Particle;
    [SerializeField]
    protected ParticleSystem m_Splash;
    [SerializeField]
    protected Animation m_Animation;
    [SerializeField]
    protected Transform m_Contents;
    [SerializeField]
    protected SnapperHolder m_Holder;

    protected bool m_First = true;
    protected AudioElement m_Audio;
    protected Coroutine m_Coroutine;

    public override bool CanSnap(Snapper snapper)
    {
        // Nothing can be snapped until the first pour has happened.
        return !m_First && base.CanSnap(snapper);
    }

    public override void PlayEffects(Snapper snapper)
    {
        base.PlayEffects(snapper);

        snapper.GetParentObject().Run((FoodParameters p) =>
        {
            this.PlayPouring(p.m_Color);
        });
    }

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        base.ActionDown(mousePosition, index);

        // Clicks are ignored while a pour is running and after the first pour.
        if (m_Coroutine == null)
        {
            if (this.m_First)
            {
                PlayPouring(this.m_Color);
            }
        }
    }

    public void PlayPouring(Color color)
    {
        if (m_Coroutine != null)
            this.FinalizeAction();

        SoundManager.Instance.CreateAudio(DropSounds.Tesla, 0.2f, false, this.transform, true);

        m_Color = color;

        ParticleSystem.MainModule main = m_Splash.main;
        main.startColor = color;
        m_Splash.Play();

        m_Coroutine = StartCoroutine(this.PouringCoroutineMethod(this.m_First));
        this.m_First = false;

        m_Animation[m_Animation.clip.name].speed = 1f;
        m_Animation.Play();
    }

    protected void ShowContent(bool b)
    {
        m_Contents.gameObject.SetActive(b);
        m_Contents.transform.localPosition = Vector3.zero;
    }

    private IEnumerator PouringCoroutineMethod(bool firstTime)
    {
        yield return new WaitForSeconds(0.5f);

        ParticleSystem.MainModule main = m_Particle.main;
        main.startColor = m_Color;
        m_Particle.EnableEmission(true);

        m_Audio = SoundManager.Instance.CreateAudio(CastleSounds.WaterLoop, 0f, false, this.transform, true);
        List<Snapper> list = m_Holder.GetSnappedSnappers();

        LiquidContainer destinationLC = null;

        // Only the first snapped item of the output holder receives liquid.
        if (list[0] != null)
            destinationLC = list[0].GetComponent<LiquidContainer>();

        if (destinationLC != null)
        {
            // Adds 10 units per frame for 2 s, which is about 1200 units at 60 fps.
            float time = 2f;
            while (time > 0f)
            {
                time -= Time.deltaTime;
                destinationLC.ChangeLiquidLevel(10, null, null, m_Color);
                yield return null;
            }
        }
        else
            yield return new WaitForSeconds(1.5f);

        this.FinalizeAction();
    }

    protected void FinalizeAction()
    {
        StopAllCoroutines();

        if (m_Audio != null)
        {
            m_Audio.Stop();
            m_Audio = null;
        }

        m_Particle.EnableEmission(false);

        m_Coroutine = null;

        ShowContent(false);

        // A huge speed makes the clip reach its end at once.
        m_Animation[m_Animation.clip.name].speed = 100000f;
        m_Animation.Play();
    }

    protected void OnEnable()
    {
        // Deactivation stops coroutines, so a pour cut short is finalized when the object is
        // enabled again.
        if (m_Coroutine != null)
            this.FinalizeAction();
    }

    public override void ResetState()
    {
        base.ResetState();

        // Ends a running pour before the contents are shown again.
        if (m_Coroutine != null)
            this.FinalizeAction();

        this.ShowContent(true);
    }

    public override StateMicroSaveData GetState()
    {
        return new SulciaspaudeMicroSaveData { First = m_First, Color = m_Color.Convert() };
    }

    public override void ApplyState(StateMicroSaveData data)
    {
        SulciaspaudeMicroSaveData content = (SulciaspaudeMicroSaveData)data;
        this.m_Color = content.Color.Convert();
        this.m_First = content.First;

        // The contents stay visible only when the saved flag says the first pour has not happened.
        this.ShowContent(content.First);
    }
}
