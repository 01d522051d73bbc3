/*
 * Holds a whole-number level in thousandths of its asset's capacity, plus a colour and optional
 * LiquidParameters, and pours into containers it touches. Touching containers are collected as
 * targets. A container that is held, or that sits on a static object while the other side is held,
 * picks the closest allowed target. After a short wait it moves liquid each fixed step and mixes
 * its colour into the receiver's. A pour ends when the receiver is full, the giver is empty, the
 * target leaves or the press is released, and then a new target is sought. Level, colour and
 * parameters are saved as a small record, with the parameters stored as JSON plus their type name.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using System.Collections.Generic;

/// <summary>
/// ValueI is the level in thousandths and Color the value packed by ColorConverter. The two strings
/// hold the parameters' JSON and type name, and both are empty when there are no parameters.
/// </summary>
public class LiquidContainerMicroSaveData : StateMicroSaveData
{
    public int ValueI;
    public uint Color;

    public string LiquidParameters;

    public string LiquidParametersType;
}

/// <summary>
/// The base GetCopy returns the instance itself, so containers share one parameters object unless a
/// subclass makes real copies.
/// </summary>
public class LiquidParameters // это жидкость в моменте

{

public virtual LiquidParameters GetCopy()
{
    return this;
}

public virtual int GetLiquidType()
{
    return -9;
} 
}

public class LiquidContainer : InteractableObject
{ 
/// <summary>
/// Delay in seconds between choosing a target and starting to pour.
/// </summary>
[SerializeField]
protected float m_WaitTimeBeforePouring = 0.5f;

[SerializeField]
protected Color m_LiquidColor;

[SerializeField]
protected DataLiquidContainer m_ParameterObject;

[SerializeField]
protected PhysicsBody m_PhysicsBody;

[SerializeField]
protected Transform m_CenterTransform;

[SerializeField]
protected Transform m_RotatorTransform;

/// <summary>
/// Physics bodies of touching containers, added on enter and removed on exit. Add does not check
/// for duplicates, so one body can appear more than once.
/// </summary>
protected List<PhysicsBody> m_Targets = new List<PhysicsBody>();

protected AudioElement m_Audio;

/// <summary>
/// The container being poured into, or the one waiting for the delay to run out; null when idle.
/// </summary>
protected LiquidContainer m_CurrentTarget;

/// <summary>
/// Level in thousandths of m_MaxValue, kept between 0 and the rounded capacity.
/// </summary>
protected int m_LiquidValue;

/// <summary>
/// Remaining delay; pouring starts when it reaches zero or below.
/// </summary>
protected float m_WaitTime;

protected LiquidParameters m_LiquidParameters;

protected override void Init()
{
    // Adds the liquid dragging placement model under InputDown; RotateOrFlipContainer only turns
    // the container while that model is current.
    this.Run<BehaviourModelBase>(
        (b) =>
        {
            b.Add("InputDown", typeof(StandardLiquidDraggingPlacementModel));
        }
    );

    // Only containers able to give to some type get the looping pour sound, which StartPour
    // unpauses and EndPour pauses.
    if (Parameters().m_CanGiveTo.Count > 0)
    {
        m_Audio = SoundManager.Instance.CreateAudioLoop(CastleSounds.WaterLoop, transform, true, new PauseStopTime(0.3f));
    }
}

public virtual DataLiquidContainer Parameters()
{
    return m_ParameterObject;
}

public void SetParameters(DataLiquidContainer data)
{
    m_ParameterObject = data;
}

public Color GetColor()
{
    return m_LiquidColor;
}

public override void ActionDown(Vector3 mousePosition, int index)
{
    base.ActionDown(mousePosition, index);

    // Pressing looks for a target at once instead of waiting for a new collision.
    RefreshPouring();
}

public override void ActionUp(Vector3 mousePosition)
{
    base.ActionUp(mousePosition);

    // Releasing ends the pour, whether it is running or still waiting.
    if (m_CurrentTarget != null)
    {
        EndPour();
    }
}

/// <summary>
/// Adds delta units, cut so the level stays between 0 and capacity, and returns the amount actually
/// moved. Example: at capacity 1.0 (1000 units) and a level of 950, a delta of 80 is cut to 50 and
/// 50 is returned. A colour is then mixed in by 50/1000 = 0.05.
/// </summary>
public virtual int ChangeLiquidLevel(int delta, LiquidContainer source, LiquidParameters parameters, Color color = default(Color), bool ignoreDeltaForColor = false)
{
    if (delta == 0)
    {
        return 0;
    }

    // Capacity rounded to whole units: 0.3333 becomes 333.
    int maxValueI = (int)(Parameters().m_MaxValue * 1000 + 0.5f);

    if (delta > 0 && m_LiquidValue + delta > maxValueI)
    {
        delta = maxValueI - m_LiquidValue;
    }

    if (delta < 0 && m_LiquidValue + delta < 0)
    {
        delta = -m_LiquidValue;
    }

    // When nothing can move, zero is returned and nothing changes, including the parameters.
    if (delta == 0)
    {
        return 0;
    }

    // The incoming parameters replace this container's own, whatever they were.
    PassLiquidParameters(parameters);

    m_LiquidValue = Mathf.Clamp(m_LiquidValue + delta, 0, maxValueI);

    // The default colour means "no colour". Draining leaves the colour alone unless
    // ignoreDeltaForColor is set.
    if (color != default(Color) && (delta > 0 || ignoreDeltaForColor))
    {
        // The level can be zero here only after draining to empty with ignoreDeltaForColor; the
        // colour is then taken over outright.
        if (m_LiquidValue == 0)
        {
            m_LiquidColor = color;
        }
        else if (ignoreDeltaForColor)
        {
            // When full, the colour moves only 2% toward the new one per call; otherwise it moves
            // by delta over level. A negative factor from draining is clamped by Color.Lerp, so
            // the colour stays unchanged.
            m_LiquidColor = Color.Lerp(m_LiquidColor, color, m_LiquidValue >= maxValueI ? 0.02f : (float)delta / (float)m_LiquidValue);
        }
        else
        {
            m_LiquidColor = Color.Lerp(m_LiquidColor, color, (float)delta / (float)m_LiquidValue);
        }
    }

    return delta;
}

protected void PrestartPouring(LiquidContainer slave)
{
    // Sets the target and restarts the wait; FixedUpdate calls StartPour once the wait runs out.
    m_CurrentTarget = slave;
    m_WaitTime = m_WaitTimeBeforePouring;
}

public virtual void StartPour(LiquidContainer slave)
{
    // The receiver is notified first, then the sound starts and the container turns.
    slave.StartToBePoured(this);
    if (m_Audio != null)
    {
        m_Audio.Pause(false);
    }

    RotateOrFlipContainer();
}

protected virtual void PassLiquidParameters(LiquidParameters parameters)
{
    // Stores the result of GetCopy and lets every LiquidContainerParameterHandler on this object
    // react, including to null when the liquid is cleared.
    m_LiquidParameters = parameters != null ? parameters.GetCopy() : null;

    this.Run<LiquidContainerParameterHandler>(
        (x) =>
        {
            x.ProcessLiquidParameters(parameters);
        }
    );
}


protected void RotateOrFlipContainer()
{
    if (Parameters().m_RotateToTarget || Parameters().m_FlipToTarget)
    {
        this.Run<BehaviourModelBase>(
            (b) =>
            {
                if (b.GetCurModel() is StandardLiquidDraggingPlacementModel)
                {
                    int dir = 1;

                    // The container turns toward the target: dir is -1 when the target's centre
                    // lies to the right and 1 otherwise. Rotation and flip each use dir only if
                    // their asset flag is set, and 0 otherwise.
                    if ((m_CurrentTarget.m_CenterTransform.position - m_CenterTransform.position).x > 0.0f)
                    {
                        dir = -1;
                    }

                    DirectionChange(dir);

                    ((StandardLiquidDraggingPlacementModel)b.GetCurModel()).SetRotationFlipDirection(
                        Parameters().m_RotateToTarget ? dir : 0, 
                        Parameters().m_FlipToTarget ? dir : 0, 
                        m_RotatorTransform.gameObject);
                }
            }
        );
    }
}

/// <summary>
/// Subclass hook that receives the chosen direction before the placement model is updated.
/// </summary>
protected virtual void DirectionChange(int dir)
{
}

protected void UnrotateContainer()
{
    // Zero for both rotation and flip turns the rotator back.
    if (Parameters().m_RotateToTarget || Parameters().m_FlipToTarget)
    {
        this.Run<BehaviourModelBase>(
            (b) =>
            {
                if (b.GetCurModel() is StandardLiquidDraggingPlacementModel)
                {
                    ((StandardLiquidDraggingPlacementModel)b.GetCurModel()).SetRotationFlipDirection(0, 0, m_RotatorTransform.gameObject);
                }
            }
        );
    }
}

/// <summary>
/// Receiver-side hook, called when a pour into this container starts.
/// </summary>
public virtual void StartToBePoured(LiquidContainer master)
{
}

public virtual void EndPour()
{
    if (m_Audio != null)
    {
        m_Audio.Pause(true);
    }

    // The receiver is told first; then the container turns back and the target is cleared.
    if (m_CurrentTarget != null)
    {
        m_CurrentTarget.EndToBePoured(this);
    }

    UnrotateContainer();

    m_CurrentTarget = null;    
}

public virtual void EndToBePoured(LiquidContainer master)
{

}

protected virtual void FixedUpdate()
{
    // A busy target pauses everything, including the wait countdown.
    if (m_CurrentTarget != null && m_CurrentTarget.IsBusy() == false)
    {
        if (m_WaitTime > 0)
        {
            // Example: with the default 0.5 s wait and a 0.02 s fixed step, the pour starts at
            // about the 25th step after the target was chosen.
            m_WaitTime -= Time.fixedDeltaTime;

            if (m_WaitTime <= 0)
            {
                StartPour(m_CurrentTarget);
            }
        }
        else
        {
            // Once the wait is over, each fixed step moves liquid through ColliderStays.
            ColliderStays();
        }
    }
    else if (m_Pressed && m_CurrentTarget == null)
    {
        // если цель разрушается за время ожидания, то подбираем новую
        RefreshPouring(); // тут есть фишка в том, что ожидание подбирается до нуля 
    }

    // An empty container drops its parameters. After that m_LiquidParameters is null, so this
    // happens only once.
    if (m_LiquidValue <= 0)
    {
        if (m_LiquidParameters != null)
        {
            PassLiquidParameters(null);
        }
    }
}

public override void ColliderEnters(PhysicsBody p)
{ 
    // Only bodies whose root has a LiquidContainer are recorded, and each one triggers a new
    // target search.
    StaticRun<LiquidContainer>(p.GetRoot().transform, (liquid) => {
        m_Targets.Add(p);

        AddedAsTarget(liquid);

        RefreshPouring();
    });
}

protected virtual void AddedAsTarget(LiquidContainer lq)
{

}

protected virtual bool IsBusy()
{
    return false;
}

protected virtual void ColliderStays()
{
    // Offers (int)(1000 * fixedDeltaTime) units, for example 20 at a 0.02 s step, and removes from
    // itself only what the receiver accepted.
    int hasBeenTaken = m_CurrentTarget.ChangeLiquidLevel((int)(1000f * Time.fixedDeltaTime), this, m_LiquidParameters, m_LiquidColor);
    ChangeLiquidLevel(-hasBeenTaken, m_CurrentTarget, m_LiquidParameters);

    // тут можно выставить корректное вращение
    RotateOrFlipContainer();

    // The pour stops when the receiver reads 100% or this container reads 0%, and then another
    // target is sought.
    if (m_CurrentTarget.GetLiquidFillRate() == 100 || GetLiquidFillRate() == 0)
    {
        EndPour();
        RefreshPouring();
    }
}

public override void ColliderExits(PhysicsBody p)
{
    // Unlike ColliderEnters, this checks only the root object itself for a container.
    LiquidContainer liquid = p.GetRoot().GetComponent<LiquidContainer>();
    if (liquid != null)
    {
        m_Targets.Remove(p);

        // Only the current target leaving interrupts the pour.
        if (m_CurrentTarget == liquid)
        {
            EndPour();
            RefreshPouring();
        }
        // ищем новый если надо                
    }
}

private void RefreshPouring()
{
    // With no allowed target, any pending target stays as it was.
    LiquidContainer p = GetClosestTarget();

    if (p != null && p != m_CurrentTarget)
    {
        if (m_CurrentTarget != null)
        {
            EndPour();
        }

        PrestartPouring(p);
    }
}

protected virtual LiquidContainer GetClosestTarget()
{
    float minDist = float.MaxValue;

    LiquidContainer result = null;

    for (int i = 0; i < m_Targets.Count; i++)
    {
        // Uses the 2D distance between bounding positions; the closest target that passes
        // MustGiveLiquid and is not busy is chosen.
        float curDist = Vector2.Distance(m_PhysicsBody.GetBoundingPosition(), m_Targets[i].GetBoundingPosition());
        if (curDist < minDist)
        {
            GameObject root = m_Targets[i].GetRoot();

            if (root != null)
            {                               
                LiquidContainer lc = root.GetComponent<LiquidContainer>();

                if (MustGiveLiquid(lc) && lc.IsBusy() == false)
                {
                    minDist = curDist;
                    result = lc;
                }
            }
        }
    }

    return result;
}


protected virtual bool MustGiveLiquid(LiquidContainer opponent)
{
    // Only a held container, or one on a static object, can give.
    if (m_Pressed || GetParentObject() is StaticObject)
    {
        DataLiquidContainer p1 = Parameters();
        DataLiquidContainer p2 = opponent.Parameters();

        // берем объекты в руки
        if (GetParentObject() is StaticObject)
        {
            // A container on a static object gives only to a container the player is holding.
            if (opponent.IsPressed() == false)
            {
                return false;
            }
        }

        // Both type lists must agree, this container must hold some liquid, and the other must not
        // be full.
        if ((p1.m_CanGiveTo.Contains(p2.m_ContainerType)) &&
            (p2.m_CanTakeFrom.Contains(p1.m_ContainerType)) &&
            (GetLiquidFillRate() > 0) &&
            (opponent.GetLiquidFillRate() < 100))
        {
            return true;
        }
    }

    return false;
}

public virtual int GetLiquidFillRate()
{
    int maxValueI = (int)(1000 * Parameters().m_MaxValue + 0.5f);

    if (maxValueI > 0)
    {
        // Percent rounded down, except that any nonzero level reads at least 1, so 0 means truly
        // empty. Example: 4 of 1000 units gives 0, which is raised to 1; 999 gives 99.
        int result = 100 * m_LiquidValue / maxValueI;

        if (result == 0)
        {
            if (m_LiquidValue > 0)
            {
                result = 1;
            }
        }

        return result;
    }

    // A zero capacity always reads as empty.
    return 0;
}

// заполнить объект на какой-то процент с такой то жидкостью
public virtual void Fill(int proc, Color color, LiquidParameters parameters = null)
{
    PassLiquidParameters(parameters);
    m_LiquidColor = color;
    // proc is a percentage of the rounded capacity: 50 with capacity 1.5 gives 750 units.
    int newValue = proc * (int)(Parameters().m_MaxValue * 1000 + 0.5f) / 100;
    m_LiquidValue = newValue;
}

// может переопределяться для обнуления и старта всех анимаций
public override void ResetState()
{
    // Clears targets, level and parameters and pauses the sound; the colour is left as it is.
    m_CurrentTarget = null;
    m_Targets.Clear();
    m_LiquidValue = 0;
    PassLiquidParameters(null);

    if (m_Audio != null)
    {
        m_Audio.Pause(true);
    }
}

// перезагрузка и переинициализация объекта по сейв ресурсу
public override StateMicroSaveData GetState()
{
    LiquidContainerMicroSaveData data = new LiquidContainerMicroSaveData();

    data.ValueI = m_LiquidValue;
    data.Color = ColorConverter.Convert(m_LiquidColor);
    data.LiquidParameters = string.Empty;
    data.LiquidParametersType = string.Empty;

    if (m_LiquidParameters != null)
    {
        // The full type name is stored so ApplyState can rebuild the right subclass with
        // Type.GetType.
        data.LiquidParametersType = m_LiquidParameters.GetType().ToString();
        data.LiquidParameters = JsonUtility.ToJson(m_LiquidParameters);
    }

    return data;
}

public override void ApplyState(StateMicroSaveData data)
{
    if (data is LiquidContainerMicroSaveData)
    {
        LiquidContainerMicroSaveData d = (LiquidContainerMicroSaveData)data;

        m_LiquidValue = d.ValueI;        
        m_LiquidColor = ColorConverter.Convert(d.Color);

        // Parameters are cleared first, so a record without them leaves the container with none.
        PassLiquidParameters(null);

        // Parameters are restored only when both strings are present and nonempty.
        if (d.LiquidParameters != string.Empty && d.LiquidParametersType != string.Empty && d.LiquidParameters != null && d.LiquidParametersType != null)
        {
            System.Type pType = System.Type.GetType(d.LiquidParametersType);
            LiquidParameters prm = (LiquidParameters)JsonUtility.FromJson(d.LiquidParameters, pType);
            PassLiquidParameters(prm);
        }        
    }
}

// тоже шиза , перекрывать только для тестов
public virtual void SetColor(Color color, float lerp)
{
    // Note the argument order: lerp 0 gives the passed colour, and lerp 1 keeps the current one.
    m_LiquidColor = Color.Lerp(color, m_LiquidColor, lerp);
}

public Transform GetCenterTransform()
{
    return m_CenterTransform;
}

public LiquidParameters GetLiquidParameters()
{
    return m_LiquidParameters; 
}

public void SetLiquidParameters(LiquidParameters p)
{
    // Goes through PassLiquidParameters so parameter handlers are notified.
    PassLiquidParameters(p);
}

}
