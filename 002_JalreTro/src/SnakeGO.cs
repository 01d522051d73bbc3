/*
 * MoveOut stores a flute transform and sets the animator's Out flag; MoveIn clears both. While a
 * flute is set, each frame turns the snake toward it and offsets both eyes toward it. The snake
 * registers with the scene's SnakeFluteLogic while enabled.
 */
using UnityEngine;
using UnityEngine.Events;

public class SnakeGO : InteractableObject
{
    [SerializeField]
    protected Transform m_Snake;
    [SerializeField]
    protected Transform m_SnakeEye1;
    [SerializeField]
    protected Transform m_SnakeEye2;
    [SerializeField]
    protected Animator m_Animator;
	[SerializeField]
	protected float m_EyeRadius = 0.1f;

    protected bool m_Active;
    protected bool m_Fliped;
    protected Transform m_Fife;

    void Update()
    {
        if (m_Active)
        {
            ProcessDirrection();
            ProcessEyes();
        }
    }

    public void MoveOut(Transform fife)
    {
        RefreshSnakeState(fife);
    }

    public void MoveIn()
    {
        RefreshSnakeState(null);
    }

    protected void RefreshSnakeState(Transform fife)
    {
        m_Fife = fife;
        m_Active = fife != null;
        m_Animator.SetBool("Out", m_Active);
    }

    void ProcessDirrection()
    {
        if (m_Fife != null)
        {
            // The 0.1 dead zone stops the snake flipping back and forth when it is almost level
            // with the flute.
            if (m_Snake.position.x > m_Fife.transform.position.x + 0.1f)
            {
                m_Fliped = true;
                m_Snake.localScale = new Vector3(-1f, 1f, 1f);
            }
            else if (m_Snake.position.x < m_Fife.transform.position.x - 0.1f)
            {
                m_Snake.localScale = new Vector3(1f, 1f, 1f);
                m_Fliped = false;
            }
        }
    }

    void ProcessEyes()
    {
        if (m_Fife != null)
        {

            Vector2 dir1 = m_Fife.transform.position - m_SnakeEye1.position;
            Vector2 dir2 = m_Fife.transform.position - m_SnakeEye2.position;

            // The x offset is negated unless the snake is flipped: with the snake unflipped, a
            // flute 0.5 to the right gives x = -0.5 before clamping.
            dir1 = m_Fliped ? dir1 : new Vector2(dir1.x * -1f, dir1.y);
            dir2 = m_Fliped ? dir2 : new Vector2(dir2.x * -1f, dir2.y);

            // ClampMagnitude caps the eye offset at m_EyeRadius: a direction of (0.3, 0.4) with
            // radius 0.1 puts the eye at (0.06, 0.08).
            m_SnakeEye1.localPosition = Vector2.ClampMagnitude(dir1, m_EyeRadius);
            m_SnakeEye2.localPosition = Vector2.ClampMagnitude(dir2, m_EyeRadius);
        }
    }

    protected void OnEnable()
    {
        RegisterManager.Instance?.GetComponent<SnakeFluteLogic>().Register(this);
    }

    protected void OnDisable()
    {
        RegisterManager.Instance?.GetComponent<SnakeFluteLogic>()?.Unregister(this);
    }

    public override void ResetState()
    {
        base.ResetState();
        RefreshSnakeState(null);
    }
}
