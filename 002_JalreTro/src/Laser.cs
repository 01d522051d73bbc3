/*
 * Laser arm the player drags within a limited range of its parent. LaserBehaviourModel installs
 * LaserDragPlacementModel for input down, and that model clamps the arm's position. While the arm
 * is held, LaserController solves the IK, aims the head and draws the beam. After half a second
 * with a diamond on the table, it plays an animation whose keyframes spawn an effect and cycle the
 * diamond's size. Position is the saved state.
 */
using System.Linq;
using UnityEngine;

public class LaserBehaviourModel : StandardStaticBehaviourModel
{
    [SerializeField] protected Transform m_DragCenter;

    public LaserBehaviourModel() : base()
    {
        Add(BehaviourType.InputDown, typeof(LaserDragPlacementModel), null);
    }
}

public class LaserController : InteractableObject
{
    [SerializeField] protected SimpleCCD m_IK;
    [SerializeField] protected Transform m_LaserHead;
    [SerializeField] protected Transform m_LookPosition;
    [SerializeField] protected LineRenderer m_LaserBeam;
    [SerializeField] protected ParticleSystem m_Particles;
    [SerializeField] protected DiamondSnapperHolder m_Table;
    [SerializeField] protected Animation m_Animation;

    protected AudioElement m_Audio;

    /// <summary>
    /// Hold time and a once-per-press flag, both cleared in ActionUp.
    /// </summary>
    private float m_StayTime;
    private bool m_DiamondChanged;

    protected override void Init()
    {
        base.Init();
        m_Audio = SoundManager.Instance.CreateAudioLoop(MountainSounds.Floor1.Laser, this.transform, true, new PauseStopTime(0.1f));
    }

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        base.ActionDown(mousePosition, index);
        m_LaserBeam.enabled = true;

        if(IsDiamondSnapped()) {
            var diamond = m_Table.GetAnySnappedSnapper().GetComponent<Diamond>();
            m_Particles.EnableEmission(true);
            // Particles take the colour of the diamond on the table.
            m_Particles.SetStartColor(diamond.GetColorStruct());
        }

        m_Audio.Pause(false);
    }

    public override void ActionUp(Vector3 mousePosition)
    {
        base.ActionUp(mousePosition);

        m_LaserBeam.enabled = false;
        m_Particles.EnableEmission(false);
        m_Audio.Pause(true);

        m_StayTime = 0f;
        m_DiamondChanged = false;
    }

    public override void AnimationKeyFrame(string key)
    {
        base.AnimationKeyFrame(key);

        if (IsDiamondSnapped())
        {
            if(key == "Effect") {
                var eff = m_LookPosition.transform.position;
                eff.y += 0.1f;
                // The effect appears 0.1 above the aim point.
                ParticleManager.CreateEffect(ParticleType.KalveCreation, eff, 2f);
                SoundManager.Instance.CreateAudio(MountainSounds.Floor1.DiamondChange, this.transform);
            }

            if (key == "Change") {
                ChangeSize();
            }
        }
    }

    public override void ActionStay(Vector3 mousePosition)
    {
        base.ActionStay(mousePosition);

        m_IK.Process();
        LookAt();
        ProcessBeam();

        // After one change, holding on only moves the arm until release.
        if(m_DiamondChanged) {
            return;
        }

        m_StayTime += Time.deltaTime;
        
        if(m_StayTime < 0.5f) {
            return;
        }

        if(IsDiamondSnapped())
        {
            m_DiamondChanged = true;
            m_Animation.Play();
        }
    }

    private void ChangeSize()
    {
        var diamond = m_Table.GetAnySnappedSnapper().GetComponent<Diamond>();
        // Cycles three sizes: 0 to 1, 1 to 2, 2 back to 0.
        var newSize = (Diamond.DiamondSize)(((int)diamond.GetSize() + 1) % 3);
        diamond.ChangeSize(newSize);
    }

    private bool IsDiamondSnapped()
    {
        return m_Table.GetAnySnappedSnapper() != null;
    }

    private void ProcessBeam()
    {
        m_LaserBeam.SetPosition(0, m_LaserHead.position);
        m_LaserBeam.SetPosition(1, m_LookPosition.position);
    }

    public override StateMicroSaveData GetState()
    {
        return new Vector3MicroSaveData(transform.position);
    }

    public override void ResetState()
    {
        base.ResetState();
        m_LaserBeam.enabled = false;
        m_Particles.EnableEmission(false);
        m_Audio.Pause(true);
    }

    public override void ApplyState(StateMicroSaveData data)
    {
        transform.position = ((Vector3MicroSaveData)data).ValueV;
        // IK, aim and beam are redone so the restored pose matches the position, then each
        // PhysicsBody is refreshed.
        m_IK.Process();
        LookAt();
        ProcessBeam();
        GetComponents<PhysicsBody>().ToList().ForEach(x => x.Refresh());
    }

    private void LookAt()
    {
        // Angle from head to aim point; adding 90 degrees makes the head's local negative Y face
        // the target. Example: a target straight above gives 90 degrees, so the head turns to 180.
        var angle = Mathf.Atan2(m_LookPosition.transform.position.y - m_LaserHead.position.y, m_LookPosition.transform.position.x - m_LaserHead.position.x);
        var angleDeg = (180 / Mathf.PI) * angle;
        m_LaserHead.rotation = Quaternion.Euler(0, 0, angleDeg + 90);
    }
}

public class LaserDragPlacementModel : StandardStaticdraggingPlacementModel
{
    protected Transform m_PrevParent;

    public override void Construct()
    {
        // The parent is recorded before base.Construct and put back after base.Destruct.
        m_PrevParent = GetTransform().parent;
        base.Construct();
    }

    public override void Destruct()
    {
        base.Destruct();
        GetTransform().parent = m_PrevParent;
    }

    protected override void RegisterInputDragging()
    {
    }

    protected override void ProcessMovement(Vector3 mousePosition, bool instant)
    {
        base.ProcessMovement(mousePosition, instant);

        var delta = mousePosition - m_PrevParent.position;
        delta.z = 0f;

        // Keeps the arm within 2 units of the parent in the XY plane. Example: a cursor 3 right
        // and 4 up gives length 5, clamped to 1.2 right and 1.6 up.
        var delta2 = (Vector3)Vector2.ClampMagnitude(delta, 2f);
        GetTransform().position = m_PrevParent.position + delta2;
    }

    protected override void MoveCamera(Vector3 worldPos)
    {
        // The camera follows only while the drag point is within 5 units of the parent.
        if(((Vector2)(worldPos - m_PrevParent.position)).magnitude < 5f) {
            base.MoveCamera(worldPos);
        }
    }
}
