/*
 * A palette swatch: it tints its sprites with its colour and reports its index when pressed.
 */
using UnityEngine;

public class CompositorColor : InteractableObject
{
    [SerializeField]
    protected CompositorObjectColorContainerType m_Type;

    [SerializeField]
    protected int m_Index;

    [SerializeField]
    protected CompositorColorRootBase m_Root;

    [SerializeField]
    protected bool isAlvitroLock;

    public override void Start()
    {
        RunChilds<SpriteRenderer>(delegate (SpriteRenderer r)
        {
            // The colour comes from DragonHouseManager using this swatch's type and index, so the
            // sprite always shows the stored colour.
            r.color = DragonHouseManager.Instance.GetColor(m_Type, m_Index);
        });
    }

    public int GetIndex()
    {
        return m_Index;
    }

    public Vector3 GetPosition()
    {
        return base.transform.position;
    }

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        base.ActionDown(mousePosition, index);
        SoundManager.Instance.CreateAudio(PickSounds.Plastic, 0f, loop: false, base.transform);
        // The root moves its marker and passes the index on to the ColorCompositor.
        m_Root.SetColorIndexFromActionDown(m_Index);
    }
}
