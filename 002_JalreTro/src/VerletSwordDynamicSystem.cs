/*
 * Verlet system that skips simulation and resets its atoms whenever the transform turns more than
 * 3.5 degrees around Z in one frame.
 */
using UnityEngine;

	
public class VerletSwordDynamicSystem : DynamicVerletSystem
{
    protected float m_RotZ;

    protected void OnEnable()
    {
        OwnReset();
    }

    public override void Update()
    {
        var newRot = transform.eulerAngles.z;
        var dif = Mathf.Abs(newRot - m_RotZ);

        // Wraps the angle difference across 0/360; for example, 359 to 1 gives 358, which becomes
        // 2.
        if(dif > 180f)
            dif = Mathf.Abs(dif - 360f);
        
        m_RotZ = newRot;

        if(dif < 3.5f)
            base.Update();
        else
            OwnReset();
    }

    protected void OwnReset()
    {
        foreach(var atom in m_Atoms)
            atom.ResetMotionWithTransform();

        Vector2 newPosition = transform.position;
        m_Position = newPosition;
    }
}
