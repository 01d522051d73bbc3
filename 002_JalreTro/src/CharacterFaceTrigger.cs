/*
 * Fits a face prop onto a character by matching the prop's two eye points to the character's eye
 * markers. On mount the transform is reset, then Positionate scales, rotates and offsets it from
 * the cached start position; unmounting and state resets restore that start transform. A character
 * with only a single-eye marker gets an unrotated prop centred on its eye midpoint instead.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterFaceTrigger : CharacterTrigger
{
    [SerializeField] protected float m_MulScale = 1f;

    protected Vector3 m_InitialPosition;

    public void SetMulScale(float f) { m_MulScale = f; }
    public override bool CanMount(Mount mount)
    {
        if (!(mount is FaceMount))
            return false;

        return base.CanMount(mount);
    }


    protected override void Awake()
    {
        m_InitialPosition = transform.localPosition; // SetMulScale(..) is invoked before Awake() and initial position is not actualized
    }

    public override void MountSilent(Mount mount)
    {
        base.MountSilent(mount);

        // Resetting first matters because Positionate measures the eye markers in this transform's
        // local space, so a scale or angle left from an earlier mount would skew the fit.
        ResetTransform();
        Positionate(mount);
    }

    public void Positionate(Mount mount)
    {
        Dictionary<EyesMarkerType, Vector3> characterH = new Dictionary<EyesMarkerType, Vector3>();

        var o = GetParentCharacter();

        //immuned size of character, allow to rescale face.
        float sa = 0;
        float cnt = 0;

        o.RunChildsObjectScope<EyesMarker>(delegate (EyesMarker marker) 
        {
            characterH[marker.Name] = transform.InverseTransformPoint(marker.transform.position);

            // sa ends up as the mean x scale of the eye markers and bounds the allowed scale range
            // below.
            sa += marker.transform.localScale.x;
            cnt++;
        });

        if (cnt > 0) sa /= cnt;

        var maskH = new Dictionary<EyesMarkerType, Vector3>();
        {
            FaceMount m = (FaceMount)mount;

            maskH[EyesMarkerType.Left] = m.transform.InverseTransformPoint(m.GetLeft().position);
            maskH[EyesMarkerType.Right] = m.transform.InverseTransformPoint(m.GetRight().position);
        }

        maskH[EyesMarkerType.SingleEye] = (0.5f * (maskH[EyesMarkerType.Left] + maskH[EyesMarkerType.Right]));

        // With both eyes, scale is the ratio of eye distances: character eyes 0.4 apart and mask
        // eyes 0.5 apart give 0.8, which survives a clamp to [0.5*sa, 1.5*sa] with sa 1 and is
        // then multiplied by m_MulScale. When neither branch matches, the prop keeps the transform
        // reset in MountSilent.
        if (characterH.ContainsKey(EyesMarkerType.Left) && characterH.ContainsKey(EyesMarkerType.Right))
        {
            float charDistance = Vector2.Distance(characterH[EyesMarkerType.Left], characterH[EyesMarkerType.Right]);
            float maskDistance = Vector2.Distance(maskH[EyesMarkerType.Left], maskH[EyesMarkerType.Right]);
            float charScale = charDistance / maskDistance;
            {
                FaceMount m = (FaceMount)mount;

                charScale = Mathf.Clamp(charScale,
                    m.GetMinScale() * sa, m.GetMaxScale() * sa) * m_MulScale;
            }

            transform.localScale = new Vector3(charScale, charScale, 1);

            Vector3 charDir = characterH[EyesMarkerType.Right] - characterH[EyesMarkerType.Left];
            // The signed angle turns the mask's left-to-right eye line onto the character's, so
            // the prop tilts with the head.
            float angle = Vector2.SignedAngle(maskH[EyesMarkerType.Right] - maskH[EyesMarkerType.Left], charDir);

            Quaternion rot = new Quaternion();
            rot.eulerAngles = new Vector3(0, 0, angle);

            transform.localEulerAngles = new Vector3(0, 0, angle);

            Vector3 charCenter = 0.5f * (characterH[EyesMarkerType.Right] + characterH[EyesMarkerType.Left]);
            Vector3 maskCenter = 0.5f * (maskH[EyesMarkerType.Right] + maskH[EyesMarkerType.Left]);
            // The mask's eye midpoint is rotated and scaled like the transform just set, so
            // subtracting it from the character's midpoint lands the mask eyes on the character
            // eyes.
            maskCenter = rot * maskCenter * charScale;

            Vector3 finalV = new Vector3(charCenter.x - maskCenter.x, charCenter.y - maskCenter.y, 0);
            transform.localPosition = m_InitialPosition + finalV;

        } else if( characterH.ContainsKey(EyesMarkerType.SingleEye))
        {
            // Dividing by the parent's lossy x scale cancels inherited scaling, giving the prop
            // unit world scale when the parents are scaled uniformly.
            float curParentScale = transform.parent.lossyScale.x;
            transform.localScale = (1.0f / curParentScale)* Vector3.one;

            transform.localEulerAngles = Vector3.zero;

            Vector3 maskCenter = 0.5f * (maskH[EyesMarkerType.Right] + maskH[EyesMarkerType.Left]);

            Vector3 finalV = new Vector3(-maskCenter.x, -maskCenter.y, 0);
            transform.localPosition = m_InitialPosition + finalV;
        }
    }
    public override void UnMount(Mount mount, bool force = false)
    {
        base.UnMount(mount, force);
        ResetTransform();
    }

    protected void ResetTransform()
    {
        transform.localPosition = m_InitialPosition;
        transform.localScale = Vector3.one;
        transform.localEulerAngles = Vector3.zero;
    }

    public override void ResetState()
    {
        base.ResetState();

        ResetTransform();
    }
}
