/*
 * A draggable clothing item with two visual states: a packed object, and suit parts shown while it
 * is held. Pressing swaps to the suit parts, and releasing swaps back. If it is released onto an
 * object whose root has CharacterClothes, an interaction is queued. When that interaction runs, it
 * applies the outfit, triggers a smile, sound and particle effect, and then destroys the item.
 */
using UnityEngine;

public class Clothes : InteractableObject
{
    protected bool m_Packed = true;
    protected GameObject m_PackedObject;
    protected GameObject m_SuitParts;

    protected PhysicsBody[] m_PackedObjectColliders;
    protected PhysicsBody[] m_SuitPartsColliders;

    protected bool m_ClothesUsed = false;

    protected override void Init()
    {
        // Requires children named exactly "ClothesPacked" and "SuitParts"; if either is missing,
        // .gameObject throws on the null result of Find.
        m_PackedObject = transform.Find("ClothesPacked").gameObject;
        m_PackedObjectColliders = m_PackedObject.GetComponentsInChildren<PhysicsBody>();
        m_SuitParts = transform.Find("SuitParts").gameObject;
        m_SuitPartsColliders = m_SuitParts.GetComponentsInChildren<PhysicsBody>();

        EnablePackedObject(m_Packed);
    }

    /// <summary>
    /// Unpacking happens before the base handler runs, so the suit parts' bodies are already
    /// enabled when dragging starts.
    /// </summary>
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
    /// The two states are exclusive: the packed object and its bodies follow value, and the suit
    /// parts and their bodies follow !value.
    /// </summary>
    public virtual void EnablePackedObject(bool value)
    {
        m_Packed = value;

        if (m_PackedObject != null)
        {
            m_PackedObject.SetActive(value);
        }

        if (m_PackedObjectColliders != null)
        {
            foreach (var c in m_PackedObjectColliders)
            {
                // The key is this instance's hash code, so each item toggles the bodies under its
                // own key.
                c.EnableBy(value, GetHashCode().ToString());
            }
        }

        if (m_SuitParts != null)
        {
            m_SuitParts.SetActive(!value);
        }

        if (m_SuitPartsColliders != null)
        {
            foreach (var c in m_SuitPartsColliders)
            {
                c.EnableBy(!value, GetHashCode().ToString());
            }
        }
    }

    public void ApplyClothes(CharacterClothes characterClothes)
    {
        // The object name goes through TruncateId before lookup, and int.MinValue from GetIdByName
        // means no outfit has that name.
        var id = ClothesManager.Instance.GetIdByName(RegistratorNamesAndIds.TruncateId(name));

        if (id != int.MinValue)
        {
            if (characterClothes.ApplyClothes(id, true))
            {
                // Set before destruction, so ColliderInteractsOnActionUp ignores any further
                // contacts on this object in the meantime.
                m_ClothesUsed = true;
                characterClothes.Run<CharacterEmotions>((cc) => cc.PlayExpressionDelayed(ExpressionType.Smile, 0.3f));
                SoundManager.Instance.CreateAudio(CastleSounds.Snap, 0f, false, transform);
                ParticleManager.CreateEffect(ParticleType.ClothesWear, transform.position + new Vector3(0f, 0.8f, -0.2f), 2f);

                Run<BehaviourModelBase>((x) => x.CreatePlacementModel(string.Empty, string.Empty, null));

                GameObjectHelper.SafeDestroyObject(gameObject);
            }
        }
    }

    public override void ColliderInteractsOnActionUp(PhysicsBody p, bool pInitiator)
    {
        // Contacts this object started, or contacts after the clothes were already used, are
        // ignored.
        if (pInitiator || m_ClothesUsed)
        {
            return ;
        }

        var clothes = p.GetRoot().GetComponent<CharacterClothes>();

        if (clothes != null)
        {
            // The character's z is passed along with the interaction.
            AddInteraction(this, clothes, () => ApplyClothes(clothes), clothes.transform.position.z);
            return;
        }
    }
}
