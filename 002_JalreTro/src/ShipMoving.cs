using UnityEngine;

/// <summary>
/// Controls a ship's sails, anchor and sounds, and starts sail-out and sail-in by asking the
/// sibling ShipDynamicBehaviourModel for the matching placement model. m_InThisWorld records
/// whether the ship is docked here: SailOut clears it and SailIn sets it. PostLoad restores the
/// sail and anchor visuals from that flag and then performs a fast sail-in. Sign posts, the sails
/// button and the drag models call the public methods.
/// </summary>
public class ShipMoving : InteractableObject
{
	[SerializeField] protected OptiTwoStateAnimationController m_Sails;
	[SerializeField] protected OptiTwoStateAnimationController m_Anchor;

    [SerializeField] protected Transform m_SailsOff;
    [SerializeField] protected Transform m_SailsOn;
    
    [SerializeField] protected SoundType m_AnchorDownAudio;
    [SerializeField] protected SoundType m_AnchorUpAudio;
    

    protected bool m_InThisWorld = false;

	protected Vector3 m_InitialPosition;

	protected float m_Dragged = 0.0f;
	
	protected bool m_SailedAway;
	
	protected float m_Speed;

    protected bool m_SailsOnStatus;

    /// <summary>
    /// Kept so a new anchor sound can stop the previous one.
    /// </summary>
    protected AudioElement m_AnchorAudio; 

    protected override void Init()
    {
	    base.Init();
	    m_InitialPosition = transform.position;
    }

    /// <summary>
    /// When silent, plays the animation without the sail sound. Colliders under m_SailsOff are
    /// enabled only with sails off, and colliders under m_SailsOn only with sails on. Each enable
    /// uses a key that includes this instance's hash code.
    /// </summary>
    protected void SetSails(bool on, bool silent)
    {
	    if (m_Sails != null)
	    {
		    m_Sails.Play(on, silent);
	    }

	    if (!silent)
	    {
		    // Compares against the previous state, so m_SailsOnStatus must be updated only at the
		    // end.
		    if (on != m_SailsOnStatus)
		    {
			    SoundManager.Instance.CreateAudio(on ? CastleSounds.Floor1.SailDown : CastleSounds.Floor1.SailUp, 0.0f, false, transform);
		    }				
	    }

	    if (m_SailsOff != null)
	    {
		    StaticRunChilds<PhysicsBody>(m_SailsOff, delegate(PhysicsBody b)
		    {
			    b.EnableBy(!on, "SailOut" + GetHashCode());
		    });
	    }

	    if (m_SailsOn != null)
		{
			StaticRunChilds<PhysicsBody>(m_SailsOn, delegate(PhysicsBody b) { b.EnableBy(on, "SailOn" + GetHashCode()); });
		}
	    
	    m_SailsOnStatus = on;
    }

    /// <summary>
    /// Sailing means anchor up and sails down, both with sound; stopping does the reverse.
    /// </summary>
    public void Sailing(bool t)
    {
	    OnAnchor(!t, false);
	    SetSails(t, false);
    }

    public void SailOut()
    {
	    // Disables input globally while the ship leaves.
	    InputProcess.Instance.EnableInputs(false);
	    
	    m_InThisWorld = false;
	    
	    alvitroLog.LogStageEnd(false);
	    
	    Run<ShipDynamicBehaviourModel>(delegate(ShipDynamicBehaviourModel b)
	    {
		    b.UnLockForced();
		    b.CreatePlacementModel("SailOut");
	    });
    }

    public override void ActionUp(Vector3 mousePosition)
    {
        base.ActionUp(mousePosition);
        
        // Releasing the ship passes mouseRelease true, so the sail-in model takes no session lock.
        SailIn(false, true, true);
    }

    public void SailIn(bool fast, bool ropeOn, bool mouseRelease = false)
    {
	    m_InThisWorld = true;
	    
	    Run<ShipDynamicBehaviourModel>(delegate(ShipDynamicBehaviourModel b)
	    {
			b.UnLockForced();
			b.CreatePlacementModel("SailIn", string.Empty, new ShipSailInPlacementModelParams(fast, ropeOn, mouseRelease));
		});
    }

    public override void PostLoad()
    {
	    base.PostLoad();	
	    // Visuals are set from m_InThisWorld before SailIn sets it to true. A ship saved as away
	    // therefore loads with sails on and anchor up, and then sails in fast.
	    transform.position = m_InitialPosition;
	    SetSails(!m_InThisWorld, true);
	    OnAnchor(m_InThisWorld, true);
	    SailIn(true, true, false);
    }

    /// <summary>
    /// Toggles: an away ship sails in slowly with the rope off, and a docked one sails out.
    /// </summary>
    public void OnSignPost()
    {
	    if (!m_InThisWorld)
	    {
		    SailIn(false, false);
		    return;
	    }

	    SailOut();
    }

    public void OnAnchor(bool on, bool silent)
    {
	    if (m_Anchor != null)
	    {
		    // Sound plays only on a real state change and only when not silent. Play is still
		    // called when the state is unchanged.
		    if (m_Anchor.GetLastState() != on)
		    {
			    if (!silent)
			    {
				    if (m_AnchorAudio != null)
				    {
					    m_AnchorAudio.Stop();
				    }

				    m_AnchorAudio = SoundManager.Instance.CreateAudio(on ? m_AnchorDownAudio : m_AnchorUpAudio, 0.0f, false, transform);
			    }
		    }
		    
		    m_Anchor.Play(on, false);
	    }
    }

    public void OnAnchor()
    {
	    if (m_Anchor != null)
	    {
		    var on = !m_Anchor.GetLastState();
		    OnAnchor(on, false);
	    }
    }

    public void OnSails()
    {
	    if (m_Sails != null)
	    {
		    SetSails(!m_Sails.GetLastState(), false);
	    }
    }

    public void SelectIsland()
    {
	    Debug.Log("Select island");
    }

    /// <summary>
    /// Starts the ship 10 units on the side opposite its direction and sails it in. For example,
    /// direction -1 gives an X offset of +10. It moves the parent's StaticPosition when one exists,
    /// and otherwise its own transform from the initial position.
    /// </summary>
    public void InitialSaleIn()
    {
	    Vector3 m_Offset = new Vector3(-10f * GetComponent<ShipDirection>().GetDirection(), 0.0f, 0.0f);

	    StaticPosition sp = transform.parent.GetComponent<StaticPosition>();
	    if (sp != null)
	    {
		    sp.SetGamePosition(sp.GetGamePosition() + m_Offset);
	    }
	    else
	    {
		    transform.position = m_InitialPosition + m_Offset;
	    }
	    
	    SailIn(false, false);
    }
}
