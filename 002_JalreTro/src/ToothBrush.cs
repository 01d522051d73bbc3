/*
 * Lets a dragged brush work on a character's mouth. Paste must be loaded first, and then the brush
 * must keep moving inside a mouth for two seconds in total. While the brush is pressed, the
 * collider callbacks pick up the current MouthEater. ActionStay adds time only on frames where the
 * pointer really moved. Finishing uses up the paste, spawns magic dust, shows a smile and calls
 * StopInteraction, which clears the mouth. Only whether paste is loaded is saved and restored.
 */
using UnityEngine;

public class ToothBrush : LoopSoundWhileDragging
{
    [SerializeField]
    protected ParticleSystem m_Particle;

    [SerializeField]
    protected GameObject m_PastaObject;

    /// <summary>
    /// Seconds of moving contact gathered during the current press. ActionDown resets it to zero,
    /// and reaching 2 finishes brushing, which also blocks further progress until the next press.
    /// </summary>
    private float m_BrushTimer;

    private bool m_HasToothpaste;

    private Vector3 m_PrevPosition;

    /// <summary>
    /// The mouth being touched. Only ColliderEnters sets it, and only while the brush is pressed;
    /// StopInteraction clears it, so release or leaving that mouth ends brushing.
    /// </summary>
    private MouthEater m_CurrentMouth;

    protected override void Init()
    {
        base.Init();
        m_Audio?.SetParameter(new VolumeTime(0.2f));
        EnableToothPaste(value: false, silent: true);
        StopInteraction();
    }

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        base.ActionDown(mousePosition, index);
        m_BrushTimer = 0f;
        m_PrevPosition = mousePosition;
    }

    public override void ActionUp(Vector3 mousePosition)
    {
        base.ActionUp(mousePosition);
        StopInteraction();
    }

    public override void ActionStay(Vector3 mousePosition)
    {
        base.ActionStay(mousePosition);
        // Returns early when there is no paste, when brushing already finished during this press,
        // or when no mouth is touched.
        if (!m_HasToothpaste || !(m_BrushTimer < 2f) || m_CurrentMouth == null)
        {
            return;
        }
        // Only movement over 0.01 units counts, so holding the brush still never finishes. At 60
        // fps, about 120 moving frames of 0.0167 s reach 2 s.
        if (Vector3.Distance(mousePosition, m_PrevPosition) > 0.01f)
        {
            m_BrushTimer += Time.deltaTime;
            m_PrevPosition = mousePosition;
        }
        m_CurrentMouth.GetParentObject().Run(delegate (CharacterEmotions a)
        {
            a.PlayExpression(ExpressionType.Open, false, true, 0.5f);
        });
        if (!(m_BrushTimer >= 2f))
        {
            return;
        }
        // StopInteraction runs last because the effect and expression calls below still read
        // m_CurrentMouth.
        EnableToothPaste(value: false, silent: false);
        ParticleManager.CreateEffect(ParticleType.MagicDust, new Vector3(0f, 0f, -1f), m_CurrentMouth.transform, 2f);
        SoundManager.Instance.CreateAudio(CastleSounds.MagicDust, 0f, loop: false, base.transform, fade: true);
        m_CurrentMouth.GetParentObject().Run(delegate (CharacterEmotions e)
        {
            e.PlayExpressionDelayed(ExpressionType.Smile, 1f);
        });
        StopInteraction();
    }

    public override void ColliderEnters(PhysicsBody p)
    {
        if (m_Pressed)
        {
            // Only a root that carries a MouthEater becomes the current mouth. Particles and the
            // loop sound start only if paste is already loaded.
            AdvancedMonoBehaviour.StaticRun(p.GetRoot().transform, delegate (MouthEater m)
            {
                m_CurrentMouth = m;
                if (m_HasToothpaste)
                {
                    SetSoundEnable(enable: true);
                    m_Particle.EnableEmission(enable: true);
                }
            });
        }
    }

    public override void ColliderExits(PhysicsBody p)
    {
        if (m_Pressed)
        {
            AdvancedMonoBehaviour.StaticRun(p.GetRoot().transform, delegate (MouthEater m)
            {
                if (m_CurrentMouth == m)
                {
                    StopInteraction();
                }
            });
        }
    }

    public void EnableToothPaste(bool value, bool silent)
    {
        TweenAdaptive.Begin(m_PastaObject).LocalScale(value ? Vector3.one : Vector3.zero, silent ? 0.001f : 0.4f, true).Go();
        m_HasToothpaste = value;
    }

    public void StopInteraction()
    {
        m_Particle.EnableEmission(enable: false);
        SetSoundEnable(enable: false);
        m_CurrentMouth = null;
    }

    public bool HasPaste()
    {
        return m_HasToothpaste;
    }

    public override void ResetState()
    {
        base.ResetState();
        EnableToothPaste(value: false, silent: true);
        StopInteraction();
    }

    /// <summary>
    /// Null means nothing to save. Any non-null state means paste was loaded, and ApplyState
    /// restores it silently without reading the data.
    /// </summary>
    public override StateMicroSaveData GetState()
    {
        if (!m_HasToothpaste)
        {
            return null;
        }
        return new StateMicroSaveData();
    }

    public override void ApplyState(StateMicroSaveData data)
    {
        EnableToothPaste(value: true, silent: true);
    }

    [Sirenix.OdinInspector.Button("Apply paste")]
    public void EnablePaste()
    {
        EnableToothPaste(value: true, silent: true);
    }
}
