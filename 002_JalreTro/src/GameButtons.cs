/*
 * Drives the on-screen controls laid over the game camera: floor up/down and selection buttons
 * that slide as one group, map and character-panel buttons that click on touch, a hold-to-push
 * control with momentum, and helpers that pin objects to a screen edge or centre every frame.
 * GameButtonsAnimator is reached through its static Instance. Its Refresh reads the floor from the
 * camera's CameraFloorer and passes which neighbouring floors are reachable to SetUpDownVisible,
 * which only touches the side whose visibility changed.
 */
using UnityEngine;

public class GameButtonsAnimator : InteractableObject
{
    public static GameButtonsAnimator Instance;

    [SerializeField] protected Transform m_Selection;
    [SerializeField] protected Transform m_Up;
    [SerializeField] protected Transform m_Down;
    [SerializeField] protected PhysicsBody m_UpPB;
    [SerializeField] protected PhysicsBody m_DownPB;

    /// <summary>
    /// Last applied visibility; with m_FirstTime it lets SetUpDownVisible skip unchanged sides,
    /// while the first call always applies both whatever these defaults hold.
    /// </summary>
    protected bool m_UpCache;
    protected bool m_DownCache;
    protected bool m_FirstTime = true;

    protected override void Awake()
    {
        this.InstanceStart(ref Instance);
    }

    protected override void OnDestroy()
    {
        this.InstanceStop(ref Instance);
    }

    public void SetUpDownVisible(bool up, bool down)
    {
        if (down != m_DownCache || up != m_UpCache || m_FirstTime)
        {
            if (down != m_DownCache || m_FirstTime)
            {
                foreach (Transform t in m_Down.GetChildTransforms())
                    t.gameObject.SetActive(down);

                m_DownPB.EnableBy(down, GetHashCode().ToString());
                m_DownPB.Refresh();
                m_DownCache = down;
            }

            if (up != m_UpCache || m_FirstTime)
            {
                foreach (Transform t in m_Up.GetChildTransforms())
                    t.gameObject.SetActive(up);

                m_UpPB.EnableBy(up, GetHashCode().ToString());
                m_UpPB.Refresh();
                m_UpCache = up;
            }

            // This runs whenever either side changed, not only up, so the up buttons also move
            // when only the down button appears or vanishes: 2.5 local units high with both shown,
            // 0 with up alone.
            if (up)
            {
                foreach (Transform t in m_Up.GetChildTransforms())
                    t.localPosition = new Vector3(0.0f, down ? 2.5f : 0.0f, 0.0f);
            }

            m_FirstTime = false;
        }
    }

    /// <summary>
    /// Moves the selection, up and down groups together to local height 2.3 when open or 0 when
    /// closed; silent stops any tween and snaps, otherwise each eases there over 0.5 seconds.
    /// </summary>
    public void SetSelectionOpen(bool o, bool silent)
    {
        if (silent)
        {
            TweenAdaptive.Begin(m_Selection).Stop();
            m_Selection.localPosition = new Vector3(0.0f, o ? 2.3f : 0.0f, 0.0f);
            TweenAdaptive.Begin(m_Up).Stop();
            m_Up.localPosition = new Vector3(0.0f, o ? 2.3f : 0.0f, 0.0f);
            TweenAdaptive.Begin(m_Down).Stop();
            m_Down.localPosition = new Vector3(0.0f, o ? 2.3f : 0.0f, 0.0f);

            return;
        }

        TweenAdaptive.Begin(m_Selection).Stop().DontUseAdaptivity().LocalPosition(new Vector3(0.0f, o ? 2.3f : 0.0f, 0.0f), 0.5f).Go();
        TweenAdaptive.Begin(m_Up).Stop().DontUseAdaptivity().LocalPosition(new Vector3(0.0f, o ? 2.3f : 0.0f, 0.0f), 0.5f).Go();
        TweenAdaptive.Begin(m_Down).Stop().DontUseAdaptivity().LocalPosition(new Vector3(0.0f, o ? 2.3f : 0.0f, 0.0f), 0.5f).Go();
    }

    public void Refresh()
    {
        CameraFloorer f = CameraControll.Instance.GetComponent<CameraFloorer>();
        // Example: on floor 2 the up buttons show if floor 3 can be reached and the down buttons
        // if floor 1 can.
        int floor = f.GetCurrentFloor();
        bool up = f.CanMoveToFloor(floor + 1);
        bool down = f.CanMoveToFloor(floor - 1);
        SetUpDownVisible(up, down);
    }

    public override void PostLoad()
    {
        base.PostLoad();

        SetSelectionOpen(false, true);
    }
}

public class MapButton : PushUpInsideInteractable
{
    public override void Do()
    {
        alvitroLog.LogStageEnd(false);
        // The panel is closed before the gameplay state switches to the map; the cast needs the
        // current state to be a GamePlayState, else it throws InvalidCastException.
        CharacterSelection.Instance.ClosePanel();
        ((GamePlayState)StateManager.Instance.GetState()).OnMap();
    }

    protected override void TouchEnters(Vector3 mousePosition)
    {
        base.TouchEnters(mousePosition);

        SoundManager.Instance.CreateAudio(PickSounds.Plastic, 0, false, transform);
    }
}

public class OptiMomentAnimationButton : PushUpInsideDoubleImageButton
{
    [SerializeField] protected OptiMomentFactorAnimation m_Animation;
    [SerializeField] protected float m_Speed;
    [SerializeField] protected float m_Direction;

    protected float m_CurDirection;

    public override void ActionStay(Vector3 mousePosition)
    {
        base.ActionStay(mousePosition);

        // Each held call adds 25 × m_Direction per second, and Update takes up to 20 per second
        // back toward zero, so if both run every frame with m_Direction 1 the velocity grows by
        // about 5 per second.
        m_CurDirection += 25.0f * m_Direction * Time.deltaTime;
    }

    public override void ActionUp(Vector3 mousePosition)
    {
        base.ActionUp(mousePosition);

        MoveStop();
    }

    protected void Update()
    {
        if (Mathf.Abs(m_Direction) > 0.00001f)
        {
            float curF = m_Animation.GetF();
            float nextF = curF;
            nextF += m_CurDirection * m_Speed * Time.deltaTime;
            nextF = Mathf.Clamp(nextF, 0.0f, 1.0f);
            m_Animation.SetF(nextF);

            if ((m_Direction > 0.0f && nextF == 1) || (m_Direction < 0.0f && nextF == 0))
                m_CurDirection = 0.0f;

            // MoveMade fires for each frame the factor actually changed and MoveStop when it stood
            // still, for example at a limit; both are empty hooks for subclasses.
            if (nextF != curF)
                MoveMade();
            else
                MoveStop();
        }

        m_CurDirection = Mathf.MoveTowards(m_CurDirection, 0.0f, 20.0f * Time.deltaTime);
    }

    protected virtual void MoveMade()
    {
    }

    protected virtual void MoveStop()
    {
    }
}

public class PhysicsButtonRect : AdvancedMonoBehaviour
{
    [SerializeField] protected PhysicsButtonOrent m_LeftRightOrent;
    [SerializeField] protected bool m_Top;
    [SerializeField] protected Vector2 m_Distance;

    protected float m_InitialScale;
    protected Vector3 m_InitialPosition;

    protected void Awake()
    {
        m_InitialScale = transform.lossyScale.x;
        m_InitialPosition = transform.position;
    }

    public override void Start()
    {    
        Refresh();
    }

    private void LateUpdate()
    {
        Refresh();
    }

    public void Refresh()
    {
        // Ratio of current to starting world scale, so a parent scaled to twice its size doubles
        // the margin from the screen edge.
        float scale = transform.lossyScale.x / m_InitialScale;

        Vector2 p = Vector2.zero;
        if (m_LeftRightOrent == PhysicsButtonOrent.Right)
            p.x = Screen.width;
        else if (m_LeftRightOrent == PhysicsButtonOrent.Center)
            p.x = 0.5f * Screen.width;

        if (m_Top) 
            p.y = Screen.height;

        Vector3 pw = CameraControll.Instance.ScreenToWorldPoint(p);

        // The signs make the margin always point inward: left anchors move right by m_Distance.x,
        // right anchors left by it, the centre anchor left by half of it, bottom anchors up and
        // top anchors down by m_Distance.y. Example: Right with m_Top, distance (1, 0.5), scale 1
        // ends at the world top-right corner plus (-1, -0.5), at the z captured in Awake.
        Vector2 d = -m_Distance * scale;
        if (m_LeftRightOrent == PhysicsButtonOrent.Right)
            d.x = -d.x;
        else if (m_LeftRightOrent == PhysicsButtonOrent.Center)
            d.x = -0.5f * d.x;

        if (m_Top)
            d.y = -d.y;

        pw += new Vector3(-d.x, -d.y, 0.0f);
        pw.z = m_InitialPosition.z;   

        transform.position = pw;
    }
}

public class PhysicsCenterRect : AdvancedMonoBehaviour
{
    [SerializeField] protected bool m_X;
    [SerializeField] protected bool m_Y;

    private void LateUpdate()
    {
        Refresh();
    }

    /// <summary>
    /// Only the chosen axes are snapped to the world point under the screen centre; the other
    /// coordinates, including z, stay as they were.
    /// </summary>
    protected void Refresh()
    {
        Vector3 p = transform.position;
        Vector2 screenCenter = new Vector2(Screen.width / 2f, Screen.height / 2f);
        Vector3 c = CameraControll.Instance.ScreenToWorldPoint(screenCenter);
        if (m_X)
            p.x = c.x;
        if (m_Y)
            p.y = c.y;

        transform.position = p;
    }
}

public class SelectionButton : PushUpInsideInteractable
{
    public override void Do()
    {
        CharacterSelection.Instance.TogglePanel();
    }

    protected override void TouchEnters(Vector3 mousePosition)
    {
        base.TouchEnters(mousePosition);

        SoundManager.Instance.CreateAudio(PickSounds.Plastic, 0, false, transform);
    }
}
