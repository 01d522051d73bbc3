/*
 * Hint that starts only through an explicit StartHint call and has no timed stop. It stays until
 * StopHint, a reset or a disable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ProceduralHint : StaticHint
{
    public override void ActionDown(Vector3 mousePosition, int index)
    {
        m_Pressed = true;
    }

    public override void ActionUp(Vector3 mousePosition)
    {
        m_Pressed = false;
    }

    /// <summary>
    /// Yields one frame and ends without calling StopHint, which removes the timed shutdown
    /// inherited from StaticHint.
    /// </summary>
    protected override IEnumerator DisableHintTimeMethod(float time)
    {
        yield return null;
    }
}
