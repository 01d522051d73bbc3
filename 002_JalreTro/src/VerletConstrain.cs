/*
 * Base for constraints, with no-op hooks for Awake, for PostLoad after state loads, and for solver
 * passes.
 */
using UnityEngine;

public class VerletConstrain : VerletObject
{
    public virtual void Awake()
    {

    }
    public virtual void PostLoad()
    {

    }
    public virtual void FixedProcess(float scale)
    {

    }
}
