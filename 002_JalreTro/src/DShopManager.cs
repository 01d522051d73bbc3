/*
 * Opens and closes the diamond shop. The open flag drives the glass door animation and enables or
 * disables the physics bodies under the snapper-holders root, keyed by this object's hash code.
 * The flag is saved, and PostLoad replays it with fast set, so no door sound plays after load.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class DShopManager : InteractableObject
{
    [SerializeField] protected OptiTwoStateAnimationController m_GlassAnim;
    [SerializeField] protected Transform m_SnapperHoldersRoot;

    bool m_ShopOpen;

    public void OpenShop(bool fast = false)
    {
        m_ShopOpen = true;
        m_GlassAnim.Play(true, fast);

        if (fast == false)
        {
            SoundManager.Instance.CreateAudio(PandoraSounds.GlassDoors, 0.5f, false, transform, true, null);
        }

        // Re-enables the same bodies that CloseShop disabled under this key.
        StaticRunChilds<PhysicsBody>(m_SnapperHoldersRoot, delegate (PhysicsBody b)
        {
            b.EnableBy(true, this.GetHashCode().ToString());
        });
    }

    public void CloseShop(bool fast = false)
    {
        m_ShopOpen = false;
        m_GlassAnim.Play(false, fast);

        if (fast == false)
        {
            SoundManager.Instance.CreateAudio(PandoraSounds.GlassDoors, 0.5f, false, transform, true, null);
        }

        StaticRunChilds<PhysicsBody>(m_SnapperHoldersRoot, delegate (PhysicsBody b)
        {
            b.EnableBy(false, this.GetHashCode().ToString());
        });
    }

    public void SetShopState()
    {
        if (m_ShopOpen) OpenShop(true);
        else CloseShop(true);
    }

    /// <summary>
    /// An Odin inspector button that toggles the shop on the non-fast path, so the door sound
    /// plays.
    /// </summary>
    [Button]
    public void ToggleShop()
    {
        if (m_ShopOpen) CloseShop();
        else OpenShop();
    }

    public override StateMicroSaveData GetState()
    {
        return new BoolMicroSaveData()
        {
            ValueB = m_ShopOpen,
        };
    }

    public override void ApplyState(StateMicroSaveData data)
    {
        var casted = (BoolMicroSaveData)data;
        // Only the flag is restored here; PostLoad applies it to the doors and bodies.
        m_ShopOpen = casted.ValueB;
    }

    public override void PostLoad()
    {
        SetShopState();
    }

    public bool IsOpen() { return m_ShopOpen; }
}
