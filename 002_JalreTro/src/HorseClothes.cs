/*
 * Wearable horse clothes made of separate head, neck and body pieces. While worn, Head and Neck
 * are reparented onto the matching bones of the horse model and fitted with per-horse transforms
 * from DataHorseClothes. On release or reset, they return under this object in their initial
 * layout. The packed state hides the head and neck pieces and turns off the unpacked colliders.
 * Dragging unpacks the clothes, dropping repacks them, and a silent snap unpacks them again.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class HorseClothes : Snapper
{
    [SerializeField] protected Transform m_UnpackedColliedersTransform;
    private Transform m_Head;
    private Transform m_Neck;
    private Transform m_Body;

    private Vector3 m_InitHeadPosition;
    private Vector3 m_InitNeckPosition;
    private Vector3 m_InitBodyPosition;

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        EnablePackedObject(false);
        base.ActionDown(mousePosition, index);
    }

    public override void ActionUp(Vector3 mousePosition)
    {
        EnablePackedObject(true);
        base.ActionUp(mousePosition);
    }

    /// <summary>
    /// Colliders are toggled under this instance's hash code as the key, so other users of the same
    /// bodies keep their own keys.
    /// </summary>
    protected void EnablePackedObject(bool e)
    {
        m_Head.gameObject.SetActive(!e);
        m_Neck.gameObject.SetActive(!e);
        AdvancedMonoBehaviour.StaticRunChilds<PhysicsBody>(m_UnpackedColliedersTransform, b =>
        {
            b.EnableBy(!e, GetHashCode().ToString());
        });
    }

    public override void OnSnapped(SnapperHolder sh, Transform parent, bool effect = true)
    {
        base.OnSnapped(sh, parent, effect);
        Horse h = sh.GetComponent<Horse>();
        if (h != null)
        {
            h.Run<CharacterEmotions>(e =>
            {
                e.PlayExpression(ExpressionType.Wow);
            });
        }
    }

    /// <summary>
    /// Also runs on every snap (OnSnapped calls it first): the pieces tween into place, a load
    /// refits them instantly in PostLoad, and the clothes stay unpacked while worn.
    /// </summary>
    public override void OnSnappedSilent(SnapperHolder sh)
    {
        base.OnSnappedSilent(sh);
        ApplyClothes(sh, false);
        EnablePackedObject(false);
    }

    protected void ApplyClothes(SnapperHolder sh, bool silent)
    {
        ObjectBase ser = sh.GetParentObject();
        // The entry is keyed by the character's truncated id, which is the same key that Save
        // writes.
        string name = RegistratorNamesAndIds.TruncateId(ser.GetId());
        HorseClothesParameters clothesPrm = Parameters().GetParameter(name);
        // The head goes onto the "H" bone when the model has one, and onto Head otherwise.
        Transform t = ser.transform.Find("Scaler/Model/Body/Neck/Head/H");
		if (t == null)
		{
			t = ser.transform.Find("Scaler/Model/Body/Neck/Head");
		}
        m_Head.SetParent(t);
        m_Neck.SetParent(ser.transform.Find("Scaler/Model/Body/Neck"));
        m_Body.SetParent(ser.transform.Find("Scaler/Model/Body"));

        // Each piece tweens over 0.3 s to its fitted local pose, or jumps there when silent.
        ApplyTransform(m_Head.gameObject,
            clothesPrm.m_HeadTransform.m_Position,
            clothesPrm.m_HeadTransform.m_Rotation,
            clothesPrm.m_HeadTransform.m_Scale,
            0.3f, true, silent);
        ApplyTransform(m_Body.gameObject,
            clothesPrm.m_BodyTransform.m_Position,
            clothesPrm.m_BodyTransform.m_Rotation,
            clothesPrm.m_BodyTransform.m_Scale,
            0.3f, true, silent);
        ApplyTransform(m_Neck.gameObject,
            clothesPrm.m_NeckTransform.m_Position,
            clothesPrm.m_NeckTransform.m_Rotation,
            clothesPrm.m_NeckTransform.m_Scale,
            0.3f, true, silent);
    }

    /// <summary>
    /// Clothes that were already worn when loaded are refitted instantly.
    /// </summary>
    public override void PostLoad()
    {
        base.PostLoad();
        if (m_SnapperHolderParent != null)
        {
            ApplyClothes(m_SnapperHolderParent, true);
        }
    }

    public override void OnReleased(SnapperHolder sh)
    {
        base.OnReleased(sh);
        ResetClothesWear();
    }

    /// <summary>
    /// Detaches the clothes object and forces its x scale positive, dropping any mirroring it
    /// picked up from a flipped horse. The pieces then tween back to their initial positions with
    /// zero rotation and unit scale.
    /// </summary>
    protected void ResetClothesWear()
    {
        GetParentObject().transform.parent = null;
        Vector3 s = GetParentObject().transform.localScale;
        s.x = Mathf.Abs(s.x);
        GetParentObject().transform.localScale = s;

        m_Head.SetParent(transform);
        m_Neck.SetParent(transform);
        m_Body.SetParent(transform);

        ApplyTransform(m_Head.gameObject,
        m_InitHeadPosition,
        Vector3.zero,
        Vector3.one,
        0.3f, false, false);
        ApplyTransform(m_Body.gameObject,
            m_InitBodyPosition,
            Vector3.zero,
        Vector3.one,
            0.3f, false, false);
        ApplyTransform(m_Neck.gameObject,
            m_InitNeckPosition,
            Vector3.zero,
        Vector3.one,
            0.3f, false, false);
    }

    /// <summary>
    /// Any running tween on the piece is stopped first, so a new fit does not fight an old one.
    /// </summary>
    protected void ApplyTransform(GameObject go,
                                Vector3 p, Vector3 r, Vector3 s, float t,
                                bool snap, bool silent)
    {
        TweenAdaptive.Begin(go).Stop();
        if (silent)
        {
            go.transform.localPosition = p;
            go.transform.localEulerAngles = r;
            go.transform.localScale = s;
        }
        else
        {
            // On the unsnap path the world z is set at once, and x and y tween.
            if (!snap)
            {
                go.transform.position = go.transform.position.SetZ(p.z);
            }
            // The tween keeps the current local z. The finish callback then writes the full
            // position p, so on the snap path z changes only at the end.
            TweenAdaptive.Begin(go)
        .LocalPosition(p.SetZ(go.transform.localPosition.z), t)
        .LocalRotation(r, t)
        .LocalScale(s, t, true)
        .FinishMethod(() =>
        {
            go.transform.localPosition = p;
        })
        .Go();
        }
    }


    /// <summary>
    /// Requires direct children named Head, Neck and Body, and records their local positions as the
    /// rest layout before the clothes start packed.
    /// </summary>
    protected override void Init()
    {
        m_Head = transform.Find("Head");
        m_Neck = transform.Find("Neck");
        m_Body = transform.Find("Body");

        m_InitHeadPosition = m_Head.localPosition;
        m_InitNeckPosition = m_Neck.localPosition;
        m_InitBodyPosition = m_Body.localPosition;

        EnablePackedObject(true);
    }

    public override void ResetState()
    {
        base.ResetState();
        // The parent is stored and restored around ResetClothesWear because that method clears it.
        Transform t = GetParentObject().transform.parent;
        GetParentObject().transform.parent = null;
        ResetClothesWear();
        GetParentObject().transform.parent = t;
        EnablePackedObject(true);
    }

    public DataHorseClothes Parameters()
    {
        return GetConvertedParameters<DataHorseClothes>();
    }

    /// <summary>
    /// Inspector button that writes the current piece transforms as the fit for the character that
    /// holds the clothes; a holder must be present.
    /// </summary>
    [Button("Save for this character")]
    public void Save()
    {
        string name = RegistratorNamesAndIds.TruncateId(m_SnapperHolderParent.GetParentObject().GetId());
        GetConvertedParameters<DataHorseClothes>().
            Save(name, m_Head, m_Neck, m_Body);
    }

}
