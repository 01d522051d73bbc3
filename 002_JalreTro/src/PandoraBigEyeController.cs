/*
 * Moves the eye's target point between a drag, an auto and a start anchor, and turns the eye to
 * face a look-at point. Changing anchors blends the position from where it was to the new anchor
 * over a quarter second. Pressing saves the drag atom's position, and releasing puts it back and
 * switches to auto mode. While auto is active, the look-at point comes from the auto transform's
 * localScale, which PandoraBigEyeAuto fills in.
 */
using UnityEngine;

public class PandoraBigEyeController : InteractableObject
{
    [SerializeField]
    protected Transform m_TargetTransform;
    [SerializeField]
    protected Transform m_AnimationTransform;
    [SerializeField]
    protected Transform m_DragTransform;
    [SerializeField]
    protected Transform m_AutoTransform;
    [SerializeField]
    protected Transform m_StartTransform;
    [SerializeField]
    protected Transform m_RotationTransform;
    [SerializeField]
    protected Transform m_PrevPoint;

    /// <summary>
    /// Target position captured when the anchor last changed; it is the start point of the blend.
    /// </summary>
    protected Vector3 m_PrevPosition;
    protected Transform m_ActiveTransform;
    /// <summary>
    /// Blend weight from 0 to 1; it rises by 4 per second, so a full blend takes 0.25 s.
    /// </summary>
    protected float m_FadeFactor;
    protected Vector3 m_DragPosition;
    /// <summary>
    /// Only z is used; Update turns the rotation transform toward it.
    /// </summary>
    protected Vector3 m_Rotation;

    public void SetRotationToVector(Vector3 lookAtPosition)
    {
        // The z angle is taken from the direction between the rotation pivot and the point, which
        // is all Geometry.Angle is given.
        float angle = Geometry.Angle(lookAtPosition - m_RotationTransform.position);
        m_Rotation = new Vector3(0,0,angle);
    }

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        SetTransform(m_DragTransform);
        // Saved so ActionUp can put the Verlet atom back where it was before the drag.
        m_DragPosition = m_DragTransform.GetComponent<VerletAtom>().Position;
        base.ActionDown(mousePosition, index);
    }

    public override void ActionStay(Vector3 mousePosition)
    {
        base.ActionStay(mousePosition);
        Vector3 prevPos = m_PrevPoint.position;
        Vector3 curPos = m_RotationTransform.position;

        Vector3 difrection = curPos - prevPos;
        // Extends the motion from m_PrevPoint to the pivot one step forward, so the eye faces the
        // way it is being moved.
        SetRotationToVector(curPos + difrection);
    }

    public override void ActionUp(Vector3 mousePosition)
    {
        base.ActionUp(mousePosition);

        VerletAtom atom = m_DragTransform.GetComponent<VerletAtom>();
        // Setting Position and PrevPosition to the same value gives the atom no leftover Verlet
        // velocity after release.
        atom.Position = atom.PrevPosition = m_DragPosition;
      
        SetAuto();
    }

    public void SetAuto()
    {
        SetTransform(m_AutoTransform);
        // A point far to the left; Update replaces it with the auto target on the next frame.
        SetRotationToVector(new Vector3(-1000, 0, 0));
    }

    public void SetStart()
    {
        SetTransform(m_StartTransform);
        SetRotationToVector(new Vector3(-1000, 0, 0));
    }

    protected void SetTransform(Transform t)
    {
        // Calling again with the current anchor does nothing, so repeated calls do not restart the
        // blend.
        if (m_ActiveTransform != t)
        {
            m_ActiveTransform = t;
            m_PrevPosition = m_TargetTransform.position;
            m_FadeFactor = 0;
        }
    }

    private void Update()
    {
        if (m_ActiveTransform != null)
        {
            m_FadeFactor = Mathf.Clamp01(m_FadeFactor + 4 * Time.deltaTime);
            // Linear blend. For example, 0.1 s after a switch the fade is 0.4, giving 40% of the
            // anchor position plus 60% of the previous position.
            m_TargetTransform.position = m_FadeFactor * m_ActiveTransform.position + (1 - m_FadeFactor) * m_PrevPosition;
        }

        if (m_ActiveTransform == m_AutoTransform)
        {
            SetRotationToVector(m_AutoTransform.localScale);
        }

        Vector3 rot = m_RotationTransform.localEulerAngles;
        // Turns along the shortest way at up to 360 degrees per second and handles wrap-around at
        // 0/360.
        rot.z = Mathf.MoveTowardsAngle(rot.z, m_Rotation.z, 360 * Time.deltaTime);
        m_RotationTransform.localEulerAngles = rot;
    }
}
