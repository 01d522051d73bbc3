/*
 * Moves a lift platform between fixed local heights, either at once or by an animated tween with a
 * looping sound, then resyncs everything riding on it. MoveToFloor chooses the path. Tween moves
 * the transform each frame, and PositionChanged refreshes the children's placement after every
 * step. PositioningFinished stops the loop sound, plays the end effects and re-enables colliders
 * and physics bodies. Init registers the lift with ElevatorsRegistrator and creates the paused
 * loop audio, and OnEnable snaps the lift silently to the stored floor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class Elevator:InteractableObject
{
    [SerializeField] protected int m_Floor;
    /// <summary>
    /// Local Y for each floor index; a value below -500 marks a floor where the lift cannot stop.
    /// </summary>
    [SerializeField] protected List<float> m_ElevatorFloorPosition = new List<float>();
    [SerializeField] protected Transform m_Transform;
    [SerializeField] protected Transform m_ElevatorCollider;

    [SerializeField] protected SoundType m_LoopSound;
    [SerializeField] protected SoundType m_EndSound;
    [SerializeField] protected SoundType m_StartSound;

    protected AudioElement m_Audio;

    protected Vector3 m_Position;
    protected Vector3 m_PositionTarget;
    protected void OnEnable()
    {
        MoveToFloor(m_Floor, true);
    }
    protected override void Init()
    {
        base.Init();
        RegisterManager.Instance.GetComponent<ElevatorsRegistrator>().Register(this);
        m_Audio = SoundManager.Instance.CreateAudioLoop(m_LoopSound, m_Transform, true, new Volume(0.6f));
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        RegisterManager.Instance?.GetComponent<ElevatorsRegistrator>()?.Unregister(this);
    }
    /// <summary>
    /// A floor whose height is below -500 is ignored, and m_Floor stays unchanged. Silent moves set
    /// position and target together and finish immediately. Animated moves run only when the floor
    /// differs, so asking for the current floor does nothing. StopAllCoroutines cancels any tween
    /// already running, so two moves never race. An index outside the list throws from the lookup.
    /// </summary>
    public void MoveToFloor(int floor, bool silent)
    {
        if(m_ElevatorFloorPosition[floor]<-500)
        {
            return;
        }

        if (silent || m_Floor != floor)
        {
            StopAllCoroutines();
        }
        if (silent)
        {
            Vector3 localp = m_Transform.localPosition;
            m_Position= m_PositionTarget = new Vector3(localp.x, m_ElevatorFloorPosition[floor], localp.z);
            m_Transform.localPosition = m_Position;
            PositionChanged();
            PositioningFinished(floor, true);
        }
        else
        {
            if (m_Floor != floor)
            {
                Vector3 localp = m_Transform.localPosition;
                m_PositionTarget = new Vector3(localp.x, m_ElevatorFloorPosition[floor], localp.z);
                StartCoroutine(Tween(floor));
            }
        }
        // This is set before an animated tween finishes, so a second request for the same floor
        // during the move is ignored.
        m_Floor = floor;
    }
    /// <summary>
    /// Waits 0.7 s, then unpauses the loop and moves at 4 units per second. For example, a 2-unit
    /// drop takes about 0.5 s after the delay. The loop ends once MoveTowards lands on the target.
    /// </summary>
    protected IEnumerator Tween(int floor)
    {
        yield return new WaitForSeconds(0.7f);
        m_Audio.Pause(false);
        while (true)
        {
            m_Position = Vector3.MoveTowards(m_Position, m_PositionTarget, 4 * Time.deltaTime);
            m_Transform.localPosition = m_Position;
            PositionChanged();
            if (Vector3.Distance(m_Position, m_PositionTarget) < 0.0001f)
            {
                PositioningFinished(floor, false);
                break;
            }
            yield return null;
        }
    }

    private void PositioningFinished(int nextFloor, bool silent)
    {
        // The null-conditional call keeps a silent move made before m_Audio exists from throwing.
        m_Audio?.Pause(true);

        if (!silent)
        {
            SoundManager.Instance.CreateAudio(m_EndSound, 0, false, m_Transform);

            Rect floor = CameraControll.Instance.GetComponent<CameraFloorer>().GetCurrentFloorRect();
            // The rock-shard line is placed at x 6.2 and z 15, on the top edge of the camera's
            // current floor rectangle.
            Vector3 ppos = new Vector3(6.2F, floor.y + floor.height, 15f);
            ParticleManager.CreateEffect(ParticleType.RockShardsLine, ppos, 3F);
        }

        // Each collider is switched off and on, and every PhysicsBody under the lift is refreshed,
        // so they pick up the platform's new height.
        Collider2D[] cs = m_ElevatorCollider.GetComponents<Collider2D>();
        foreach(var c in cs)
        {
            c.enabled = false;
            c.enabled = true;
        }
        PhysicsBody[] pbs = m_Transform.GetComponentsInChildren<PhysicsBody>();
        foreach (var pb in pbs)
        {
            pb.Refresh();
        }

        // Instruments on the lift are refreshed through their InstrumentDecisionType, which acts
        // only if they are switched on.
        BehaviourDecisionBase[] decisions = GetComponentsInChildren<BehaviourDecisionBase>();
        foreach (var d in decisions)
        {
            var it = d.Get<InstrumentDecisionType>();
            if (it != null)
            {
                it.RefreshIfItsOn();
            }
        }
    }

    /// <summary>
    /// Called after every tween step and on silent moves, so idle placement models and
    /// StaticPosition children recompute from their local position and follow the platform.
    /// </summary>
    protected void PositionChanged()
    {
        RunChilds<BehaviourModelBase>((b) => 
            {
                var cm = b.GetCurModel();
                if (cm is StandardIdlePlacementModel)
                {
                    (cm as StandardIdlePlacementModel).RefreshByLocalPosition();
                }
            }
        );
        RunChilds<StaticPosition>((b) =>
        {
            b.RefreshByLocalPosition();
        }
        );
    }
}
