/*
 * Scrolls a strip of content sideways inside a fixed window while buttons are held, with
 * acceleration, slowing, an end bounce with sound, and a saved position. Each ClosetButton
 * registers its direction under its own hash code; Update turns the summed direction into a
 * smoothed velocity and Displace moves the strip and makes the clip container re-check which items
 * show.
 */
using System.Collections.Generic;
using UnityEngine;

public class Closet : InteractableObject
{
    [SerializeField] protected Transform m_LeftBottom;
    [SerializeField] protected Transform m_RightTop;
    [SerializeField] protected Transform m_Left;
    [SerializeField] protected Transform m_Right;
    [SerializeField] protected float m_ScrollSpeed;
    [SerializeField] protected int m_ClosetHidersCount = 10000;
    [SerializeField] protected Transform m_ScrollTransform;
    [SerializeField] protected CameraClipContainer m_ClipContainer;
    [SerializeField] protected Transform m_HidersTransform;

    protected HashSet<int> m_Hiders = new HashSet<int>();
    protected float m_WindowWidth;
    protected float m_Width;
    protected float m_Position;
    protected Vector3 m_ScrollTransformPosition;
    protected Vector3 m_ScrollTransformLocalPosition;
    protected bool m_ScrollAnimate;
    protected float m_ScrollDirection;
    protected float m_CurscrollDirection;
    protected AudioElement m_Audio;
    protected Dictionary<int, float> m_Scrolls = new Dictionary<int, float>();
    protected bool m_ButtonScrollingEnabled = true;

    protected override void Init()
    {
        // m_Position stays within [m_WindowWidth - m_Width, 0]; a window 10 wide over content 25
        // wide allows -15..0.
        m_WindowWidth = m_RightTop.position.x - m_LeftBottom.position.x;
        m_Width = m_Right.position.x - m_Left.position.x;
        m_ScrollTransformPosition = m_ScrollTransform.position;
        Vector3 pp = m_Left.position;
        float pDisp = m_ScrollTransformPosition.x - pp.x;
        // Together these steps put the scroll transform's x on m_LeftBottom.x: with scroll at 3,
        // m_Left at 1 and the corner at -2, the first gives 0 and the second -2. That x is
        // position 0 for all later scrolling.
        m_ScrollTransformPosition.x -= pp.x - m_LeftBottom.position.x;
        m_ScrollTransformPosition.x -= pDisp;
        m_ScrollTransform.position = m_ScrollTransformPosition;
        m_ScrollTransformLocalPosition = m_ScrollTransform.localPosition;

        m_Audio = SoundManager.Instance.CreateAudioLoop(CastleSounds.ClosetScroll, transform, true);
    }

    protected void Displace(float displace)
    {
        // The bounce only fires with exactly one hold active and a step that would pass the end it
        // is heading toward, for example a positive push while already at 0.
        if (m_Scrolls.Count == 1)
        {
            float withDispWidth = m_Position + displace;
            if (withDispWidth > 0 && m_ScrollDirection > 0.0f)
                EdgeEffect(true);
            else if (withDispWidth < m_WindowWidth - m_Width && m_ScrollDirection < 0.0f)
                EdgeEffect(false);
        }

        m_Position = Mathf.Clamp(m_Position + displace, m_WindowWidth - m_Width, 0.0f);

        Vector3 newPos = m_ScrollTransformPosition;
        newPos.x += m_Position;
        m_ScrollTransform.position = newPos;
        m_ClipContainer.Refresh();
    }

    protected void EdgeEffect(bool left)
    {
        // Clearing every hold stops scrolling until a button is pressed again; the buttons' later
        // StopScroll just removes a key that is already gone.
        m_Scrolls.Clear();
        m_ScrollAnimate = false;
        m_Audio.Pause(true);
        m_CurscrollDirection = 0.0f;

        Vector3 p0 = m_ScrollTransformLocalPosition;
        Vector3 pp = p0;
        // The right end is the base local position moved by m_WindowWidth - m_Width; the tween
        // goes 0.5 units past the end and back, 0.2 seconds each way.
        if (!left)
        {
            p0 = pp = p0 + new Vector3(m_WindowWidth - m_Width, 0.0f, 0.0f);
            pp.x -= 0.5f;
        }else
        {
            pp.x += 0.5f;
        }
        
        TweenAdaptive.Begin(m_ScrollTransform.gameObject).LocalPosition(pp, 0.2f).FinishMethod(() => 
        {
            TweenAdaptive.Begin(m_ScrollTransform.gameObject).LocalPosition(p0, 0.2f).Go();
        }).Go(); 

        SoundManager.Instance.CreateAudio(CastleSounds.DrawerClose, 0, false, transform, true);
    }

    public void StartScroll(float direction, int hash)
    {
        m_Scrolls[hash] = direction;
        m_ScrollAnimate = true;
        CalcScrollDirection();
  
        m_Audio.Pause(false);
    }

    public void StopScroll(float direction, int hash)
    {
        m_Scrolls.Remove(hash);
        CalcScrollDirection();

        m_Audio.Pause(true);
    }

    protected void CalcScrollDirection()
    {
        m_ScrollDirection = 0.0f;
        foreach (var pair in m_Scrolls)
            m_ScrollDirection += pair.Value;
    }

    private void RefreshColliders()
    {
        RunChilds<PhysicsBody>(b => b.Refresh());
    }

    protected void Update()
    {
        if (m_ScrollAnimate)
        {
            if (m_Scrolls.Count > 0 && m_ButtonScrollingEnabled)
            {
                // While held with button scrolling on, velocity approaches the summed direction by
                // 2 per second; otherwise it falls by 3 per second and animation ends under 0.001,
                // so from 1 it stops after about a third of a second.
                m_CurscrollDirection = Mathf.MoveTowards(m_CurscrollDirection, m_ScrollDirection, Time.deltaTime * 2.0f);
                RefreshColliders();
            }
            else
            {
                m_CurscrollDirection = Mathf.MoveTowards(m_CurscrollDirection, 0.0f, 3.0f * Time.deltaTime);
                RefreshColliders();

                if (Mathf.Abs(m_CurscrollDirection) < 0.001f)
                    m_ScrollAnimate = false;
            }

            Displace(m_ScrollSpeed * m_CurscrollDirection);
        }
    }

    public override StateMicroSaveData GetState()
    {
        return new FloatMicroSaveData { ValueF = m_Position };
    }

    public override void ApplyState(StateMicroSaveData data)
    {
        FloatMicroSaveData d = (FloatMicroSaveData)data;
        m_Position = d.ValueF;
    }

    public override void PostLoad()
    {
        // A zero step puts the loaded position through the same clamp and refreshes the clip
        // container.
        Displace(0.0f);
        RefreshColliders();
    }

    public override void ResetState()
    {
        base.ResetState();

        m_Hiders.Clear();
    }

    public void AddHider(int h, bool a)
    {
        if (a)
            m_Hiders.Add(h);
        else
            m_Hiders.Remove(h);

        // The set ignores duplicate ids; with m_ClosetHidersCount 3, the third distinct id shrinks
        // m_HidersTransform to zero and removing one restores it.
        bool nullScale = m_Hiders.Count >= m_ClosetHidersCount;
        m_HidersTransform.localScale = nullScale ? Vector3.zero : Vector3.one;

        m_ClipContainer.Refresh();
    }

    public void ButtonScrollingEnabled(bool b)
    {
        m_ButtonScrollingEnabled = b;
    }
}

public class ClosetButton : PushUpInsideDoubleImageButton
{
    [SerializeField] protected Closet m_Closet;
    [SerializeField] protected float m_Direction;

    protected override void TouchEnters(Vector3 mousePosition)
    {
        base.TouchEnters(mousePosition);

        m_Closet.StartScroll(m_Direction, GetHashCode());

        SoundManager.Instance.CreateAudio(CastleSounds.Floor3.PianoOpen, 0, false, transform, true);
        SoundManager.Instance.CreateAudio(PickSounds.Plastic, 0, false, transform, true);
    }

    protected override void TouchExits(Vector3 mousePosition)
    {
        base.TouchExits(mousePosition);

        m_Closet.StopScroll(m_Direction, GetHashCode());

        SoundManager.Instance.CreateAudio(CastleSounds.Floor3.PianoClose, 0, false, transform, true);
    }
}
