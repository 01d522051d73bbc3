/*
 * Holder that seats a snapped object under this one and, on every LateUpdate while something is
 * snapped, realigns the snap transforms. The alignment matches the snapped object's HatTrigger to
 * this object's HatMount at a matching scale.
 */
using UnityEngine;

public class MotorHelmetSnapperHolder : ScateboardSnapperHolder
{
    protected HatTrigger m_HatTrigger;
    protected HatMount   m_Mount;

    /// <summary>
    /// Overridden empty, so snapping runs no placement step from the base holder.
    /// </summary>
    protected override void SnapPlacement()
    {
        
    }

    protected override void SnapSilent(Snapper snapper)
    {
        base.SnapSilent(snapper);

        snapper.GetParentObject().RunChildsObjectScope<HatTrigger>((t) =>
        {
            m_HatTrigger = t;
        });

        m_Mount = GetComponent<HatMount>();

        // Aligns at once, so the first frame after snapping is already aligned.
        LateUpdate();
    }

    public override void Release(Snapper snapper)
    {
        base.Release(snapper);

        m_HatTrigger = null;

        m_Mount = null;
    }

    protected void LateUpdate()
    {
        if (m_HatTrigger != null && m_Mount != null)
        {
            var p = m_Model.localPosition;
            var pr = m_Rot.localPosition;
            var rr = m_Rot.localRotation;

            // The model and rotator are zeroed and unscaled while measuring, so their offsets do
            // not distort the result; they are restored below.
            m_Model.localPosition = Vector3.zero;
            m_Rot.localPosition = Vector3.zero;
            m_Rot.localEulerAngles = Vector3.zero;

            m_Model.localScale = Vector3.one;

            var mv = m_Mount.GetParentObject().transform;
            var vp = mv.parent;
            var mt = m_HatTrigger.transform;
            var p_p = m_HatTrigger.GetParentObject().transform;

            mv.parent = mt;

            m_HatTrigger.Positionate(m_Mount);

            // Ratio of the character's scale to the trigger's. For example, 2 over 1 gives 2, so
            // the snap transforms scale by 2 and the model by 0.5, keeping its visible size.
            var s_n = p_p.lossyScale.x / mt.lossyScale.x;

            mv.parent = vp;

            var h_p = m_HatTrigger.GetParentObject().transform.position - m_HatTrigger.transform.position;

            foreach (var i in m_SnapTransforms)
            {
                i.localPosition = h_p;
                i.localScale = new Vector3(s_n, s_n, i.localScale.z);
            }

            m_Model.localPosition = p;
            m_Rot.localPosition = pr;
            m_Rot.localRotation = rr;

            m_Model.localScale = new Vector3(1.0f / s_n, 1.0f / s_n, 1.0f);
        }
    }
}
