/*
 * A wheelbarrow whose place on its track is a 0..1 animation factor between the left and right
 * markers. It registers "InputDown" for dragging and "Inertion" for coasting. It owns the looping
 * move sound that those models pause and scale, and it saves the factor as a float. With
 * m_InitialPlaceAtLoad, loading first places the barrow at 0 and moves it to the saved factor in
 * PostLoad. Physics bodies are refreshed at once and again at the end of the frame after each
 * placement.
 */
using UnityEngine;

public class WheelBarrowBehaviourModel : StandardStaticBehaviourModel
{
    [SerializeField]
    protected SoundType m_MoveSound;
    [SerializeField]
    protected Transform m_AudioTransform;
    [SerializeField]
    protected Transform m_Left;
    [SerializeField]
    protected Transform m_Right;
    [SerializeField]
    protected OptiMomentFactorAnimation m_Animation;
    [SerializeField]
    protected bool m_InitialPlaceAtLoad;

    protected AudioElement m_Audio;
    /// <summary>
    /// Holds the saved factor between ApplyState and PostLoad.
    /// </summary>
    protected float m_LoadValue;

    public WheelBarrowBehaviourModel()
    {
        Add("InputDown", typeof(WheelBarrowPlacementModelBase));
        Add("Inertion", typeof(WheelBarrowInertionPlacementModelBase));
    }

    protected override void Init()
    {
        base.Init();
        m_Audio = SoundManager.Instance.CreateAudioLoop(m_MoveSound, m_AudioTransform, true
            , new RandomTime(true));
    }

    public override StateMicroSaveData GetState()
    {
        return new FloatMicroSaveData() { ValueF = m_Animation.GetF() };
    }

    public override void ApplyState(StateMicroSaveData data)
    {
        var convData = (FloatMicroSaveData)data;
        m_LoadValue = convData.ValueF;
        if(m_InitialPlaceAtLoad)
        {
            // Writes 0 into the passed save data object itself, so the saved factor survives only
            // in m_LoadValue.
            convData.ValueF = 0;
        }
        SetAnimationPosition(convData.ValueF);
        StartCoroutine(PhysicsBodiesMethod());
        RunChilds<PhysicsBody>(b => b.Refresh());
    }

    public override void PostLoad()
    {
        base.PostLoad();
        if(m_InitialPlaceAtLoad)
        {
            SetAnimationPosition(m_LoadValue);
            StartCoroutine(PhysicsBodiesMethod());
            RunChilds<PhysicsBody>(b => b.Refresh());
        }
    }

    protected System.Collections.IEnumerator PhysicsBodiesMethod()
    {
        // A second refresh runs once the frame has ended, in addition to the immediate one.
        yield return new WaitForEndOfFrame();
        RunChilds<PhysicsBody>(b => b.Refresh());
    }

    public override void ResetState()
    {
        base.ResetState();
        m_Audio.Pause(true);
    }

    public float GetFactorFromPosition(Vector3 position)
    {
        // Example: left x 2 and right x 6 with a pointer at x 5 give 3/4 = 0.75; a pointer at x 1
        // gives -0.25, which clamps to 0.
        var start = m_Left.position.x;
        var cur = position.x - start;
        var full = m_Right.position.x - start;
        var factor = cur / full;
        return Mathf.Clamp(factor, 0f, 1f);
    }

    public float GetCurAnimationPosition()
    {
        return m_Animation.GetF();
    }

    public void SetAnimationPosition(float f)
    {
        m_Animation.SetF(f);
    }

    public void AudioPause(bool p, float volume)
    {
        m_Audio.Pause(p);
        m_Audio.SetParameter(new Volume(volume));
    }
}
