/*
 * Default no-op hooks that Putos calls on switch-on, every frame, while scaling, and before
 * replacement.
 */
using UnityEngine;

public class PutosSpriteUpdateBase 
{
    public virtual void Init(Putos p)
    {
    }

    public virtual void Destruct(Putos p)
    {
    }

    public virtual void Update(Putos p)
    {
    }

    public virtual Vector3 CalcScale(Vector3 s)
    {
        return s;
    }
}
