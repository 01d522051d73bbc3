/*
 * Extends finger dragging with a mirror and tilt on a separate child object.
 * SetRotationFlipDirection sets that child's x scale sign from the flip direction and tweens its z
 * rotation to 40 degrees times the rotate direction. Destruct sets both directions back to zero
 * before the base teardown.
 */
using UnityEngine;

/// <summary>
/// Standard dragging model. Keeps object under finger, and gives it to some room, when controller requires.
/// </summary>
public class StandardLiquidDraggingPlacementModel : StandardDraggingPlacementModel
{
    protected GameObject m_RotationGameObject;
    
    protected int m_RotateDirection;
    protected int m_FlipDirection;

    public void SetRotationFlipDirection(int rd, int fd, GameObject go)
    {
        m_RotationGameObject = go;

        if (fd != m_FlipDirection)
        {
            int oldD = m_FlipDirection;
            SetFlipDirection(fd);
            m_FlipDirection = fd;

            // Mirrors the current z angle when the flip changes between two nonzero directions, or
            // from -1 back to 0. For example, going from 1 to -1 with z at 40 turns it to -40.
            if ((oldD != 0 && fd != 0) || (oldD == -1 && fd == 0))
            {
                Vector3 euAns = m_RotationGameObject.transform.localRotation.eulerAngles;
                euAns.z = -euAns.z;
                m_RotationGameObject.transform.localEulerAngles = euAns;
            }
        }

        if (rd != m_RotateDirection)
        {
            m_RotateDirection = rd;
            // Takes 0.3 s to reach 40, 0 or -40 degrees for directions 1, 0 and -1.
            TweenLocalRotation.Begin(go, 0.3f, new Vector3(0, 0, rd * 40f), null);
        }
    }

    protected void SetFlipDirection(int direction)
    {
        Vector3 scale = m_RotationGameObject.transform.localScale;
        // The absolute value is taken first, so direction 0 always leaves x positive and ±1 sets
        // the sign regardless of the earlier flip.
        scale.x = Mathf.Abs(scale.x);
        if (direction != 0)
        {
            scale.x *= direction;
        }

        m_RotationGameObject.transform.localScale = scale;
    }

    public override void Destruct()
    {
        if (m_RotationGameObject != null)
        {
            SetRotationFlipDirection(0, 0, m_RotationGameObject);
            m_RotationGameObject = null;
        }

        base.Destruct();
    }
}
