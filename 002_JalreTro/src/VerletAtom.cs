/*
 * Represents one simulated point, storing current and previous 2D positions and moving by position
 * Verlet integration when not Stable. FixedProcess advances the simulation, constraints then edit
 * Position, and Process in Update writes an interpolated position to the transform while keeping
 * the saved local z. Save and Load go through JsonUtility, so only serialized fields and the local
 * position travel.
 */
using System;
using UnityEngine;

[Serializable]
public class VerletAtom : VerletObject
{
    [SerializeField]
    public bool Stable = false;
    [SerializeField]
    public bool TransformPositioning = false;
    [SerializeField]
    public bool Controllable = false;
    [SerializeField]
    public float m_Inertion;

    [NonSerialized]
    public Vector2 Position;
    [NonSerialized]
    public Vector2 PrevPosition;
    [NonSerialized]
    public Vector2 Velocity;

    [SerializeField]
    private Vector3 SavePosition;
    public void Awake()
    {
        SavePosition = transform.localPosition;
        Position = PrevPosition = transform.position;
        Velocity = Vector2.zero;
    }
    public void DynamicMove(Vector2 dif, float compensation)
    {
        if (Stable)
        {
            PrevPosition += dif;
            Position += dif;
        }
        else
        {
            PrevPosition += dif * compensation;
            Position += dif * compensation;
        }
    }
    public void FixedProcess(Vector2 gravity)
    {
        if (!Stable)
        {
            Velocity = Position - PrevPosition;
            // Velocity is the last step scaled by m_Inertion: a move of 0.1 with m_Inertion 0.85
            // gives 0.085, which is added along with gravity.
            Velocity *= m_Inertion;
            PrevPosition = Position;
            Position += Velocity;
            Position += gravity;
        }
    }
    public void Process()
    {
        Transform tr = transform;
        Vector2 pos = default;
        if (!Stable)
        {
            // Blends the last two fixed steps by the weights AdvancedTime returns, smoothing
            // motion between fixed frames.
            pos = PrevPosition * AdvancedTime.Instance.GetPrev() +
                Position * AdvancedTime.Instance.GetCur();
        }
        else
        {
            // A stable atom either follows its transform, pinning the chain to a moving object, or
            // holds its simulated position; both cases clear velocity.
            if (TransformPositioning)
            {
                pos = tr.position;
                PrevPosition = Position = pos;
                Velocity = Vector2.zero;
            }
            else
            {
                pos = PrevPosition = Position;
                Velocity = Vector2.zero;
            }
        }
        tr.position = new Vector3(pos.x, pos.y, 0);
        // The simulation is 2D, so z is restored from SavePosition in local space after the world
        // write.
        tr.localPosition = tr.localPosition.SetZ(SavePosition.z);
    }
    public void SetStable(bool value)
    {
        Stable = value;
    }
    public void ResetMotionWithInternalPosition()
    {
        transform.position = PrevPosition = Position;
        Velocity = Vector2.zero;
        transform.localPosition = transform.localPosition.SetZ(SavePosition.z);
    }
    public void ResetMotionWithTransform()
    {
        PrevPosition = Position = transform.position;
        Velocity = Vector2.zero;
        transform.localPosition = transform.localPosition.SetZ(SavePosition.z);
    }
    public override string Save()
    {
        SavePosition = transform.localPosition;
        return JsonUtility.ToJson(this);
    }
    public override void Load(string state)
    {
        JsonUtility.FromJsonOverwrite(state, this);
        transform.localPosition = SavePosition;
        PrevPosition = Position = transform.position;
        Velocity = Vector2.zero;
    }
}
