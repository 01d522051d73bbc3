/*
 * Fits a hat onto a HatMount by matching marker points on the hat's parent to mount points.
 * GetResult detaches the hat's parent and calls Identity on it through AlignTransform. It then
 * tries a single-point fit followed by three two-point pairs in order, and always restores the
 * parent afterwards. Positionate writes the first non-null fit into the trigger's local transform,
 * and CanMount rejects mounts for which no fit exists. While a mount that reports NoGlasses is
 * worn, face triggers are forced to release and their physics bodies are disabled.
 */
using UnityEngine;

/// <summary>
/// Local pose plus the parent recorded by AlignTransform; Pass writes only the three local values
/// and ignores Parent.
/// </summary>
public class ControllPointResult
{
    public Vector3 Position;
    public Quaternion Rotation;
    public Vector3 Scale;
    public Transform Parent;

    public void Pass(Transform t)
    {
        t.localPosition = Position;
        t.localRotation = Rotation;
        t.localScale = Scale;
    }
}


public class ControllPointHelper : MonoBehaviour
{
    /// <summary>
    /// Records the local pose and parent before detaching, so the result must later be handed to
    /// RestoreTransform.
    /// </summary>
    public static ControllPointResult AlignTransform(Transform t)
    {
        ControllPointResult c = new ControllPointResult();
        c.Position = t.localPosition;
        c.Rotation = t.localRotation;
        c.Scale = t.localScale;
        c.Parent = t.parent;

        t.parent = null;
        t.Identity();

        return c;
    }

    public static void RestoreTransform(Transform t, ControllPointResult r)
    {
        // The parent is set first so that the local values that follow are relative to it.
        t.parent = r.Parent;
        t.localPosition = r.Position;
        t.localRotation = r.Rotation;
        t.localScale = r.Scale;
    }

    /// <summary>
    /// Places the object so its mount point lands on the trigger marker. The mount point, in obj's
    /// local space, is rotated by the marker's local rotation and subtracted from the marker's
    /// world position. Example with identity rotation: marker at (1,2) and mount point at (0,0.5)
    /// give position (1,1.5). Returns null if either point is missing.
    /// </summary>
    public static ControllPointResult SinglePoint(Transform obj, string mountP, Transform triggerObj, string triggerP)
    {
        Transform mS = InteractableObject.FindInObjectScope(obj, mountP);
        Transform targS = InteractableObject.FindInObjectScope(triggerObj, triggerP);

        if (mS != null && targS != null)
        {
            Vector3 tp = targS.position;

            Vector3 mp = obj.transform.InverseTransformPoint(mS.position);
           
            Vector3 smp = (targS.localRotation * mp);

            return new ControllPointResult() {  Position = tp - smp, 
                Rotation = targS.localRotation,
                Scale = targS.localScale.SetZ(0.1f)};
        }

        return  null;
    }

    /// <summary>
    /// Fits two mount points onto two markers by scaling, rotating about z and translating. Returns
    /// null unless all four points are found.
    /// </summary>
    public static ControllPointResult DoublePoint(Character trg, Transform obj, string mountPL, string mountPR, Transform triggerObj, string triggerPL, string triggerPR, float minScale, float maxScale)
    {
        Transform mSL = InteractableObject.FindInObjectScope(obj, mountPL);
        Transform mSR = InteractableObject.FindInObjectScope(obj, mountPR);
        Transform targSL = InteractableObject.FindInObjectScope(triggerObj, triggerPL);
        Transform targSR = InteractableObject.FindInObjectScope(triggerObj, triggerPR);

        if (mSL != null && mSR != null && targSL != null && targSR != null)
        {
            ControllPointResult r = new ControllPointResult();

            Vector3 mpl = obj.transform.InverseTransformPoint(mSL.position);
            Vector3 mpr = obj.transform.InverseTransformPoint(mSR.position);
            Vector3 tpl = targSL.position;
            Vector3 tpr = targSR.position;

            // Average of the two markers' local x scale; the clamp bounds are multiplied by it.
            float tsrl = (targSL.localScale.x + targSR.localScale.x) * 0.5f;
            if(trg != null)
            {
                // With a non-null trg all three values become 1, so the clamp below always yields
                // a scale of exactly 1.
                minScale = maxScale = tsrl = 1;
            }

            // 2D distances ignore z; the mount points must differ, since the ratio divides by
            // their distance. Example: markers 2 apart and mount points 1 apart give 2; with
            // bounds 0.5 and 1.5 and an average of 1, that clamps to 1.5.
            float sml = Vector2.Distance(mpl, mpr);
            float tsl = Vector2.Distance(tpl, tpr) / sml;
            tsl = Mathf.Clamp(tsl, minScale * tsrl, maxScale * tsrl);
            r.Scale = new Vector3(tsl, tsl, 0.1f);   
           
            Vector3 diff = tpr - tpl;
            // Signed angle that turns the mount segment onto the marker segment, applied as a pure
            // z rotation.
            float res = Vector2.SignedAngle(mpr - mpl, diff);

            Quaternion rot = new Quaternion();
            rot.eulerAngles = new Vector3(0, 0, res);
            r.Rotation = rot;

            // Position puts the rotated and scaled mount midpoint on the marker midpoint.
            Vector3 txmiddle = 0.5f * (tpl + tpr);
            Vector3 txmiddleM = 0.5f * (mpl + mpr);
            Vector3 srm = (rot * txmiddleM * tsl);
            r.Position = txmiddle - srm;
            return r;
        }

        return null;
    }


}

/// <summary>
/// Trigger that positions a hat on a HatMount using the marker fits from ControllPointHelper.
/// </summary>
public class HatTrigger : CharacterTrigger
{
    /// <summary>
    /// Local position captured in Awake; ResetTransform returns to it.
    /// </summary>
    protected Vector3 m_InitialPosition;

    public override bool CanMount(Mount mount)
    {
        if (!(mount is HatMount))
            return false;


        // The full fit is computed before the base check, so a mount with no matching markers is
        // refused outright.
        if (GetResult((HatMount)mount) == null)
            return false;

        if (!base.CanMount(mount))
            return false;

        return true;
    }

    /// <summary>
    /// Fallback order: single marker, left/right pair, top/down pair, then the second left/right
    /// set. c is null when the parent object has no Character, which keeps the scale clamp active.
    /// There is no early return, so RestoreTransform always runs.
    /// </summary>
    protected ControllPointResult GetResult(HatMount m)
    {
        Character c = GetParentObject().GetComponent<Character>();

        Transform t = m.transform;
        Transform s = transform.parent;

        ControllPointResult r = ControllPointHelper.AlignTransform(s);

        ControllPointResult mr = ControllPointHelper.SinglePoint(t, "MHat11Trans", s, "Hat11Marker");
        if (mr == null)
        {            
            mr = ControllPointHelper.DoublePoint(c, t, "MHat21LeftTrans", "MHat21RightTrans", s, "Hat21LeftMarker", "Hat21RightMarker", m.GetMinScale(), m.GetMaxScale());
        }
        if (mr == null)
        {
            mr = ControllPointHelper.DoublePoint(c, t, "MHat21TopTrans", "MHat21DownTrans", s, "Hat21TopMarker", "Hat21DownMarker", m.GetMinScale(), m.GetMaxScale());
        }
        if (mr == null)
        {
            mr = ControllPointHelper.DoublePoint(c, t, "MHat22LeftTrans", "MHat22RightTrans", s, "Hat22LeftMarker", "Hat22RightMarker", m.GetMinScale(), m.GetMaxScale());
        }
        ControllPointHelper.RestoreTransform(s, r);
        return mr;
    }

    protected override void Awake()
    {
        m_InitialPosition = transform.localPosition;
    }
    public override void MountSilent(Mount  mount)
    {       
        // Face triggers release their mounts and their bodies are disabled under this trigger's
        // hash-code key; UnMount re-enables them with the same key.
        if(((HatMount)mount).NoGlasses())
        {
            GetParentObject().RunChildsObjectScope<CharacterFaceTrigger>(delegate (CharacterFaceTrigger fm)
            {
                fm.UnMountForcedAll();

                fm.RunChilds<PhysicsBody>(delegate (PhysicsBody b)
                {
                    b.EnableBy(false, GetHashCode().ToString());
                });
            });                        
        }

        // The pose is fitted before base mounting runs.
        Positionate(mount);
        base.MountSilent(mount);
    }

    public void Positionate(Mount mount)
    {
        // Resetting first makes the fit start from a neutral pose; if no fit exists, the hat stays
        // at that reset pose.
        ResetTransform();
        ControllPointResult r = GetResult((HatMount)mount);

        if(r != null)
        {
            r.Pass(transform);
        }
    }

    public override void UnMount(Mount mount, bool force = false)
    {       
        if (((HatMount)mount).NoGlasses())
        {
            GetParentObject().RunChildsObjectScope<CharacterFaceTrigger>(delegate (CharacterFaceTrigger fm)
            {
                fm.RunChilds<PhysicsBody>(delegate (PhysicsBody b)
                {
                    b.EnableBy(true, GetHashCode().ToString());
                });
            });
        }
        base.UnMount(mount, force);
        // Reset runs after base unmounting.
        ResetTransform();
    }

    protected void ResetTransform()
    {
        transform.localPosition = m_InitialPosition;
        // Only the position was captured, so scale and rotation return to one and zero rather than
        // to their values before mounting.
        transform.localScale = Vector3.one;
        transform.localEulerAngles = Vector3.zero;
    }

    public override void ResetState()
    {
        base.ResetState();
        ResetTransform();
    }
}
