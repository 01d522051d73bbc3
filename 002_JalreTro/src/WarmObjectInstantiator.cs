/*
 * Carries a newly created object along a curve, from inside a hidden holder out to the curve's
 * end, and then releases it as a free dynamic object. A tap calls Construct, which creates an
 * object only when none is already in flight. Update then advances m_Position by frame time, and
 * PassPossition places the object and drives the line's factor. Once the position passes 1,
 * Release hands the object to a gravity model with a push along the curve's last segment. PreSave
 * and OnDisable destroy any object still in flight.
 */
using System;
using UnityEngine;


public class WarmObjectInstantiator : ObjectInstanceCreatorNoClick
{
    [SerializeField]
    protected LineRendererSetWidth m_Line;
    [SerializeField]
    protected Transform m_HiddenObjectTransform;
    [SerializeField]
    protected BezierCurve m_Curve;
    [SerializeField]
    protected GameObject m_Particles;
    /// <summary>
    /// The single in-flight object, shared by every method here; it is null when nothing is
    /// travelling.
    /// </summary>
    protected GameObject m_Object;
    /// <summary>
    /// Progress along the curve, starting at -0.15 and growing by one per second, so a trip lasts
    /// about 1.15 s before Release.
    /// </summary>
    protected float m_Position;

    public override void ActionDown(
        Vector3 mousePosition,
        int index)
    {
        base.ActionDown(mousePosition, index);
        m_Particles.SetActive(false);
        Construct();
    }

    public override void PreSave()
    {
        base.PreSave();
        DestroyPendingObject();
        m_Particles.SetActive(false);
    }

    protected void OnDisable()
    {
        DestroyPendingObject();
        m_Particles.SetActive(false);
    }

    protected void Update()
    {
        if(m_Object != null)
        {
            var previousPosition = m_Position;
            m_Position += Time.deltaTime;

            // Turns the particles on only on the frame the position first crosses 0.9.
            if(previousPosition <= 0.9f && m_Position > 0.9f)
                m_Particles.SetActive(true);

            if(m_Position > 1.0f)
                Release();
            else
                PassPossition(m_Position);
        }
    }

    protected void PassPossition(float p)
    {
        m_Line.SetFactor(p);

        if(m_Object != null)
        {
            var curvePoint = m_Curve.GetPoint(Mathf.Clamp(p, 0, 1));
            var center = InteractableObject.FindInObjectScope(m_Object.transform, "CenterTrans").localPosition;

            // The offset factor stays at 0.2 up to p = 0.9 and then ramps to 1 at p = 1. For
            // example, p = 0.95 gives 0.2 + 0.8 * 0.5 = 0.6, so at the end the whole CenterTrans
            // offset is subtracted from the curve point.
            var factor = 0.2f;
            p = Mathf.Clamp(p, 0, 1);
            if(p > 0.9f)
                factor = 0.2f + 0.8f * (p - 0.9f) / 0.1f;
            
            m_Object.transform.position = curvePoint - factor * center;
            // Flattens Z in the parent's space after the world position is set, and zeroes
            // rotation so the object travels upright.
            m_Object.transform.localPosition = m_Object.transform.localPosition.SetZ(0);
            m_Object.transform.eulerAngles = Vector3.zero;
        }
    }

    protected void Construct()
    {
        if(m_Object == null)
        {
            m_Object = CreateObject();
            m_Object.transform.parent = m_HiddenObjectTransform;
            m_Object.GetComponent<DynamicObject>().Disable();
            DynamicVerletSystem.SafeRunForSystem(
                m_Object.transform,
                s => s.SetActivity(false));
            // A negative start gives a short lead-in: the object waits at the clamped curve start
            // until p reaches 0, while the line already receives the raw value.
            m_Position = -0.15f;
            PassPossition(m_Position);

            SoundManager.Instance.CreateAudio(
                ForestSounds.Floor2.WormStart,
                0.0f,
                false,
                transform,
                true);
        }
    }

    public void Release()
    {
        if(m_Object != null)
        {
            PassPossition(1);
            DynamicVerletSystem.SafeRunForSystem(
                m_Object.transform, 
                s =>
            {
                // Unparents the system so that zero local angles mean zero world rotation during
                // the reset, then puts it back under the same parent.
                var parent = s.transform.parent;
                s.transform.parent = null;
                s.transform.localEulerAngles = Vector3.zero;
                s.LoadDefaultState();
                s.transform.parent = parent;
            });
            // The normalised direction of the curve's last segment is the direction passed to the
            // post-release inertia model.
            m_Object.GetComponent<BehaviourModelBase>().CreatePlacementModel("PostDragInertion", string.Empty, 
                new JellyInertionGravityPlacementModelParams(GetDirection()));
            m_Object.GetComponent<DynamicObject>().Enable();
            m_Position = -0.15f;
            PassPossition(m_Position);
            m_Object = null;

            SoundManager.Instance.CreateAudio(
                ForestSounds.Floor2.WormOut,
                0.0f,
                false,
                transform,
                true);
        }
    }

    public void DestroyPendingObject()
    {
        if(m_Object != null)
        {
            GameObjectHelper.SafeDestroyObject(m_Object, false);
            m_Object = null;
            m_Position = -0.15f;
            PassPossition(m_Position);
        }
    }

    protected Vector2 GetDirection()
    {
        // Needs at least four curve points. Uses the segment from point 2 to point 3; coincident
        // points give a zero vector.
        var d = (m_Curve.points[3] - m_Curve.points[2]);
        d.Normalize();
        return d;
    }

    public override void PostLoad()
    {
        base.PostLoad();
        m_Particles.SetActive(false);
    }
}
