/*
 * Moves the thrown ball one fixed step at a time. Gravity and damping change the inertia vector,
 * and the inertia is added straight to the position. Sub-stepped sweeps then bounce the ball off
 * pressed characters and marked colliders, and a catch zone may hand the ball to a character.
 * Construct reads the starting inertia from the parent and Destruct writes what remains back to
 * it, so the next placement model continues the same motion. FixedUpdate, the bounce code and
 * Update all share m_Position and m_PrevPosition, and Update draws the ball between them; landing
 * close to the ground switches the parent to its "Down" model.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PandoraBallFlyPlacementModel : LeviathanPostDragPlacementModel
{
    /// <summary>
    /// Last bounce time (Time.time) for each character hash; a character can bounce the ball again
    /// only after one second has passed.
    /// </summary>
    protected Dictionary<int, float> m_Collisions = new Dictionary<int, float>();

    protected Vector3 m_PrevPosition;
    /// <summary>
    /// Displacement added to the position on each fixed step, not per second. Gravity, damping,
    /// bounces and catching all change it.
    /// </summary>
    protected Vector2 m_Inertion;
    protected float m_FallInertion;
    /// <summary>
    /// Spin in degrees per second, applied in Update; its sign follows the horizontal direction.
    /// </summary>
    protected float m_Rotation;
    protected bool m_Fix;
    /// <summary>
    /// Set once a character has taken the catch. It stops further catch attempts and blocks goals
    /// for the rest of the flight.
    /// </summary>
    protected bool m_Catching;
    /// <summary>
    /// Drawn once per flight from MustCatch in Construct.
    /// </summary>
    protected bool m_CatchingAvailable;
    /// <summary>
    /// Set after any bounce off a marked collider; until then, ground that carries
    /// PandoraBallSkipTillCollision does not stop the fall.
    /// </summary>
    protected bool m_GatesTouch;

    public override void Construct()
    {
        PandoraBallBehaviourModel parent = (PandoraBallBehaviourModel) m_Parent;
        m_Inertion = parent.GetInertionVector();
        float magnitude = m_Inertion.magnitude;
        // Caps the throw speed: inertia (1.5, 2.0) has magnitude 2.5, so it is scaled by 1.1 / 2.5
        // = 0.44 to (0.66, 0.88).
        float maxSpeed = 1.1f;
        if (magnitude > maxSpeed)
        {
            m_Inertion *= maxSpeed * 1f / magnitude;
        }

        base.Construct();
        
        SetProcessing(true);
        // Registered under the hash string; Destruct unregisters the same key.
        FrameManager.Instance.Register(GetHashCode().ToString());

        // Keeps the division below defined; a purely vertical throw counts as moving right.
        if (m_Inertion.x == 0f) m_Inertion.x = 0.001f;
        
        // x / |x| is +1 or -1, so the spin is 200 to 400 degrees per second in the throw's
        // horizontal direction.
        m_Rotation = 400f * (Mathf.Clamp(m_Inertion.x / Mathf.Abs(m_Inertion.x), -1f, 1f) * Random.Range(0.5f, 1f));

        m_CatchingAvailable = parent.MustCatch();
    }

    public override void FixedUpdate()
    {
        if (m_Fix) return;
        RunChilds<PhysicsBody>(c => c.Refresh());

        // Gravity: with a 0.02 s fixed step, the vertical inertia drops by 0.01 per step.
        m_Inertion += new Vector2(0f, -0.5f) * Time.fixedDeltaTime;

        DynamicPosition deltaPosition = m_Parent.GetComponent<DynamicPosition>();
        deltaPosition.SetGamePosition(m_Position);
        // Reading the position back after the write makes m_PrevPosition the start of this step,
        // which the sweeps and Update's blend rely on.
        m_PrevPosition = m_Position = deltaPosition.GetGamePosition();
        
        m_Position += (Vector3) m_Inertion;
        deltaPosition.SetGamePosition(m_Position);
        
        DynamicObject dynamicObject = GetTransform().GetComponent<DynamicObject>();
        // The gravity manager's leviathation result replaces the moved position.
        GravityManager.GravityFinalPosition result = GravityManager.Instance.GetLeviathationPosition(this, dynamicObject.GetMask());
        m_Position = result.Position;

        // Fly markers under the ball switch damping off: an x-limited marker keeps horizontal
        // speed, and any other marker keeps upward speed.
        List<PhysicsBody> flys = PhysicsBroadphase.Instance.Ray(m_Position, PhysicsBodyType.Others);
        bool x = true;
        bool y = true;
        foreach (PhysicsBody fly in flys) {
            PandoraBallFlyMarker marker = fly.GetRoot().GetComponent<PandoraBallFlyMarker>();
            if (marker != null) {
                if (marker.IsXLimitation()) {
                    x = false;
                }
                else {
                    y = false;
                }
            }
        }

        // Damping per step turns a horizontal 0.5 into 0.435; only rising vertical speed is
        // damped, so a fall is never slowed.
        if (x) m_Inertion.x *= 0.87f;
        if (y && m_Inertion.y > 0f) m_Inertion.y *= 0.8f;
        
        if (m_Inertion.y < 0f) {
            GravityManager.GravityFinalPosition gravityResult = GravityManager.Instance.GetGravityFallPosition(this, dynamicObject.GetMask());
            Vector3 start = GravityManager.Instance.GetStartPosition(this, false, ObjectBottomType.Ground);
            if (gravityResult.Collider != null) {
                // A landing counts only while falling, and only when the ground contact lies
                // within 0.3 of the ball's start point.
                bool downCheck = Vector2.Distance(start, gravityResult.ColliderPosition) < 0.3f;
                if (downCheck) {
                    if (gravityResult.Collider.GetComponent<PandoraBallSkipTillCollision>() != null && !m_GatesTouch) downCheck = false;
                }

                if (downCheck) {
                    // The parent swaps to its "Down" model, so the rest of this step is skipped.
                    m_Parent.CreatePlacementModel("Down", string.Empty);
                    return;
                }
            }
        }

        // Character bounces run first, so Collide and Catching work with the inertia those bounces
        // leave.
        CollideCharacters();
        Collide();
        if (m_CatchingAvailable) {
            Catching();
        }
    }

    /// <summary>
    /// Looks for a catch zone that faces the ball's horizontal direction and hands the ball to one
    /// eligible character under that zone's Hub. If several zones match, the last one in the ray
    /// results wins.
    /// </summary>
    protected void Catching() {
        if (m_Catching) {
            return;
        }
            
        PandoraBallCatchingMarker goal = null;
        List<PhysicsBody> results = PhysicsBroadphase.Instance.Ray(m_Position, PhysicsBodyType.Others);
        foreach (PhysicsBody result in results) {
            PandoraBallCatchingMarker marker = result.GetComponent<PandoraBallCatchingMarker>();
            if (marker != null) {
                if (marker.Right && m_Inertion.x > 0f) {
                    goal = marker;
                }
                if (!marker.Right && m_Inertion.x < 0f) {
                    goal = marker;
                }
            }
        }
        
        if (goal != null) {
            List<Transform> ts = GameObjectHelper.GetChildTransforms(goal.Hub).ToList();
            // Walking backwards lets RemoveAt drop a candidate without skipping the next one.
            // Candidates with no CharacterTriggerBody, and dragons in their fly-idle model, are
            // dropped.
            for (int i = ts.Count - 1; i >= 0; i--) {
                CharacterTriggerBody body = null;
                AdvancedMonoBehaviour.StaticRunChildsObjectScope<CharacterTriggerBody>(ts[i], b => {
                    body = b;
                });
                if (body == null) {
                    ts.RemoveAt(i);
                }
                else {
                    ColorDragonBehaviourModel behaviourModel = ts[i].GetComponent<ColorDragonBehaviourModel>();
                    if (behaviourModel != null && behaviourModel.GetCurModel() is ColorDragonFlyIdlePlacementModel) {
                        Debug.Log("skip " + behaviourModel.name);
                        ts.RemoveAt(i);
                    }
                }
            }
            
            // With no candidate left nothing changes, and the check repeats on the next step.
            if (ts.Count > 0) {
                m_Inertion *= 0.5f;
                m_Catching = true;

                // Random index: with three candidates, a draw of 41 gives 41 % 3 = 2.
                Transform it = ts[Random.Range(0, 100000) % ts.Count];
                
                // The catcher's body and hand triggers drop whatever they hold before the catch
                // model starts.
                AdvancedMonoBehaviour.StaticRunChildsObjectScope<CharacterTriggerBody>(it, b => {
                    if (b.GetMounted() != null) {
                        b.UnMountForcedAll();
                    }
                });
                AdvancedMonoBehaviour.StaticRunChildsObjectScope<CharacterTriggerHand>(it, b => {
                    if (b.GetMounted() != null) {
                        b.UnMountForcedAll();
                    }
                });

                // The catch model receives the ball's DynamicObject, not this model.
                LeviathanInertionCatchPlacementModelParams p = new LeviathanInertionCatchPlacementModelParams(m_Parent.GetComponent<DynamicObject>());
                it.GetComponent<BehaviourModelBase>().CreatePlacementModel("BallCatching", string.Empty, p);
            }
        }
    }

    /// <summary>
    /// Sweeps the ball's collision circle in ten steps from m_PrevPosition to its current position,
    /// so a fast ball cannot pass through a pressed character between fixed steps. The first hit
    /// stops the sweep.
    /// </summary>
    protected void CollideCharacters()
    {
        int iterations = 10;
        
        PhysicsSingleCircle root = (PhysicsSingleCircle)(((PandoraBallBehaviourModel)m_Parent).GetBallCollisionPhysicsBody());

        Vector3 localPosition = root.GetRoot().transform.localPosition;
        Vector3 position = root.GetRoot().transform.position;
        // Keeps the body's own z, so the sweep moves only in x and y.
        Vector3 prevPosition = new Vector3(m_PrevPosition.x, m_PrevPosition.y, position.z);
        bool bounced = false;

        // The zone is added for this sweep and removed at the end; the two calls must stay paired.
        PhysicsSimulationZone simulationZone = PhysicsBroadphase.Instance.AddSimulationZone(new PhysicsSimulationZone(position, 3f, PhysicsBodyType.Click));
        for (int i = 1; i <= iterations; i++)
        {
            // At i = 3 the body sits 30% of the way from the previous position to the current one.
            float prc = i / (float) iterations;
            Vector3 stepPosition = (1f - prc) * prevPosition + prc * position;
            root.GetRoot().transform.position = stepPosition;
            root.Refresh();

            List<PhysicsBody> collisions = PhysicsBroadphase.Instance.GetCollisionsList(root, PhysicsBodyType.Click);
            foreach (PhysicsBody collision in collisions)
            {
                if (collision is PhysicsSingleCircle || collision is PhysicsCapsule)
                {
                    CharacterBase cb = collision.GetRoot().GetComponent<CharacterBase>();
                    // Only characters that are pressed bounce the ball.
                    if (cb != null && cb.IsPressed())
                    {
                        int hash = cb.GetHashCode();
                        bool b = true;
                        // Within one second of the last bounce off this character, the contact is
                        // ignored and its time is not renewed.
                        if (m_Collisions.ContainsKey(hash) && Time.time - m_Collisions[hash] < 1f)
                        {
                            b = false;
                        }
                        if (b) m_Collisions[hash] = Time.time;

                        if (b)
                        {
                            ResolveBounce(collision, stepPosition, root);
                            // If the character is no longer pressed after the bounce, the rebound
                            // keeps only a fifth of its speed.
                            if (!cb.IsPressed()) m_Inertion *= 0.2f;

                            bounced = true;
                            // Ends the outer loop. Half of int.MaxValue leaves room for i++
                            // without overflowing into a negative value that would restart the
                            // loop.
                            i = int.MaxValue / 2;
                            break;
                        }
                    }
                }
            }
        }
        
        if (bounced) SoundManager.Instance.CreateAudio(PandoraSounds.BallBounce, 0f, false, GetTransform(), true);

        // Puts the body back in place before the next sweep uses it.
        root.GetRoot().transform.localPosition = localPosition;
        root.Refresh();
        PhysicsBroadphase.Instance.RemoveSimulationZone(simulationZone);
    }

    /// <summary>
    /// Runs the same sweep as CollideCharacters, with twenty steps, against ball colliders. A
    /// marker bounces the ball only when it moves in a direction the marker allows, and gates may
    /// count a goal.
    /// </summary>
    protected void Collide()
    {
        int iterations = 20;
        
        PhysicsSingleCircle root = (PhysicsSingleCircle)(((PandoraBallBehaviourModel)m_Parent).GetBallCollisionPhysicsBody());

        Vector3 localPosition = root.GetRoot().transform.localPosition;
        Vector3 position = root.GetRoot().transform.position;
        Vector3 prevPosition = new Vector3(m_PrevPosition.x, m_PrevPosition.y, position.z);

        for (int i = 1; i <= iterations; i++)
        {
            float prc = i / (float) iterations;
            Vector3 stepPosition = (1f - prc) * prevPosition + prc * position;
            root.GetRoot().transform.position = stepPosition;
            root.Refresh();
            List<PhysicsBody> collisions = PhysicsBroadphase.Instance.GetCollisionsList(root, PhysicsBodyType.BallCollider);
            foreach (PhysicsBody collision in collisions)
            {
                if (collision is PhysicsSingleCircle || collision is PhysicsCapsule)
                {
                    PandoraBallColliderMarker marker = collision.GetComponent<PandoraBallColliderMarker>();
                    if (marker != null)
                    {
                        if ((m_Inertion.x > 0f && marker.PositiveX) || (m_Inertion.x < 0f && marker.NegativeX)) {
                            PandoraBallGatesMarker gates = collision.GetComponent<PandoraBallGatesMarker>();
                            // The goal check reads the inertia before ResolveBounce reflects it; a
                            // catch in progress never scores.
                            bool goal = gates != null && !m_Catching;
                            if (goal) {
                                // Slow balls bounce but do not score: x = 0.005 passes the
                                // direction test yet fails the 0.01 threshold.
                                goal = (m_Inertion.x >= 0.01f && marker.PositiveX) || (m_Inertion.x <= -0.01f && marker.NegativeX);
                            }
                            ResolveBounce(collision, stepPosition, root);
                            // With the default Reflection of 0.5, the reflected speed is halved.
                            m_Inertion *= marker.Reflection;
                            m_GatesTouch = true;
                            if (goal) {
                                gates.HitMade();
                            }
                            else {
                                // Goal sounds come from the table, so only a plain bounce plays
                                // this sound.
                                SoundManager.Instance.CreateAudio(PandoraSounds.BallBounce, 0f, false, GetTransform(), true);
                            }
                            
                            i = int.MaxValue / 2;
                            break;
                        }
                    }
                }
            }
        }

        root.GetRoot().transform.localPosition = localPosition;
        root.Refresh();
    }

    /// <summary>
    /// Pushes the ball out of a capsule or circle along the contact normal, snaps both stored
    /// positions to the result, and mirrors the inertia about that normal.
    /// </summary>
    protected void ResolveBounce(PhysicsBody h, Vector3 oP, PhysicsSingleCircle body)
    {
        if (h is PhysicsCapsule)
        {
            PhysicsCapsule root = (PhysicsCapsule)h;
            Vector2 dragonP = (Vector2)root.GetA().transform.position;
            Vector2 dragonB = (Vector2)root.GetB().transform.position;
            Geometry.PointSegmentDistanceResult tuple = Geometry.PointDistanceToSegment(dragonP, dragonB, oP);

            Vector3 push = Vector3.zero;
            Vector3 norm = Vector3.zero;
            
            float sum = root.GetRadius() + body.GetRadius();
            // Past either end of the segment, the capsule acts as a circle at that end point;
            // between the ends, the normal is perpendicular to the segment.
            if (tuple.Proc < 0f)
            {
                push = BouncePlane(oP, dragonP, sum);
                norm = (Vector2) oP - dragonP;
            }
            else if (tuple.Proc > 1f)
            {
                push = BouncePlane(oP, dragonB, sum);
                norm = (Vector2) oP - dragonB;
            }
            else 
            {
             push = BouncePlane(oP, tuple.Position, sum);
                // (A.y - B.y, B.x - A.x) is B - A turned by 90 degrees. Flipping its sign leaves
                // Reflect's result unchanged, since the normal enters that result twice.
                norm = new Vector2(dragonP.y - dragonB.y, dragonB.x - dragonP.x);
            }

            m_Parent.GetComponent<DynamicPosition>().SetGamePosition(oP + push);
            
            DynamicObject dynamicObject = GetTransform().GetComponent<DynamicObject>();
            GravityManager.GravityFinalPosition result = GravityManager.Instance.GetLeviathationPosition(this, dynamicObject.GetMask());
            // Setting both positions to the result keeps Update from blending across the jump, and
            // the next sweep starts at the resolved point.
            m_PrevPosition = m_Position = result.Position;

            m_Inertion = Vector2.Reflect(m_Inertion, norm.normalized);

            return;
        }

        if (h is PhysicsSingleCircle)
        {   
            PhysicsSingleCircle root = (PhysicsSingleCircle)h;
            Vector2 position = (Vector2) root.transform.position;
            
            Vector3 push = Vector3.zero;
            Vector3 norm = Vector3.zero;
            
            float sum = root.GetRadius() + body.GetRadius();
            push = BouncePlane(oP, position, sum);
            norm = (Vector2) oP - position;
            
            m_Parent.GetComponent<DynamicPosition>().SetGamePosition(oP + push);
            
            DynamicObject dynamicObject = GetTransform().GetComponent<DynamicObject>();
            GravityManager.GravityFinalPosition result = GravityManager.Instance.GetLeviathationPosition(this, dynamicObject.GetMask());
            m_PrevPosition = m_Position = result.Position;

            m_Inertion = Vector2.Reflect(m_Inertion, norm.normalized);
        }
    }

    /// <summary>
    /// Returns the offset from aP to oP, scaled by 1 - distance / radiusSum, plus a 0.05 margin.
    /// Distance 0.6 with radiusSum 1 gives length 0.24 + 0.05 = 0.29. A zero offset gives no push.
    /// </summary>
    protected Vector3 BouncePlane(Vector2 oP, Vector2 aP, float radiusSum)
    {
        Vector2 result = (oP - aP);
        result *= 1f - result.magnitude / radiusSum;
        result += result.normalized * 0.05f;
        return result;
    }

    /// <summary>
    /// Spins the ball's rotation transform every frame by m_Rotation times the frame time.
    /// </summary>
    public override void Update()
    {
        ((PandoraBallBehaviourModel)m_Parent).GetBallRotationTransform().localEulerAngles += new Vector3(0f, 0f, m_Rotation * Time.deltaTime);

        // Skipped until FixedUpdate has stored a previous position; after that, the drawn position
        // blends the two stored positions by AdvancedTime's weights.
        if (m_PrevPosition != Vector3.zero)
        {
            m_Parent.GetComponent<DynamicPosition>().SetGamePosition(AdvancedTime.Instance.GetCur() * m_Position + AdvancedTime.Instance.GetPrev() * m_PrevPosition);
        }
    }

    protected void SecFinished()
    {
        
    }

    protected override void AllTweensFinished()
    {
    }

    protected void MustFinish()
    {
        
    }

    protected override void Finalization()
    {

    }

    public override void Destruct()
    {
        // After the base cleanup, the remaining inertia goes back to the parent for the next
        // model, and the FrameManager key matches the one registered in Construct.
        base.Destruct();
        
        ((LeviathanInertionBehaviourModel)m_Parent).SetInertionVector(m_Inertion);
        SetProcessing(false);
        FrameManager.Instance.Unregister(GetHashCode().ToString());
    }
}
