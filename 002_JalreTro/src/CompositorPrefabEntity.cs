/*
 * A selector entry that spawns its prefab as a placeable part and hands it to the touching finger.
 */
using UnityEngine;

public class CompositorPrefabEntity : UniversalSelectorEntityBase
{
    [SerializeField]
    protected GameObject m_Prefab;

    [SerializeField]
    protected bool isAlvitroLock;

    protected CompositorViewBase m_Parent;

    protected bool m_Pressed;

    protected void OnEnable()
    {
        // The effect is made a child of the entry and is placed at the entry's horizontal middle,
        // in front of it.
        GameObject gameObject = ParticleManager.CreateEffect(ParticleType.ClothesWear, base.transform.position, 2f);
        gameObject.transform.parent = base.transform;
        gameObject.transform.localPosition = new Vector3(0.5f * m_Width, -0.5f, -2f);
    }

    public void SetParent(CompositorViewBase parent)
    {
        m_Parent = parent;
    }

    public override bool IsPressed()
    {
        return m_Pressed;
    }

    public override GameObject Eject(int fingerIndex)
    {
        // Stays pressed until UnPress is called.
        m_Pressed = true;
        float x = base.transform.lossyScale.x;
        // The width is multiplied by the world scale, so the part appears at the entry's visible
        // middle even when the panel is scaled.
        Vector3 position = base.transform.position + new Vector3(0.5f * m_Width * x, 0f, 0f);
        GameObject gameObject = ObjectInstanceCreator.StaticCreateObject(m_Prefab, position, default(Quaternion), 0.001f);
        Compositor compositor = m_Parent.GetCompositor();
        // The new part is linked to the compositor and its circles are sized before the finger
        // takes hold of it.
        StaticRun<CompositorObjectBehaviourModel>(gameObject.transform, delegate (CompositorObjectBehaviourModel b)
        {
            b.SetCompositor(compositor);
        });
        compositor.SetRadiusFor(gameObject.transform);
        // The spawned object is pressed under the same finger, so the drag continues without
        // lifting.
        InputProcess.Instance.ForceObjectDown(gameObject, position, fingerIndex);
        compositor.EjectObject(gameObject);
        return gameObject;
    }

    public void UnPress()
    {
        m_Pressed = false;
    }
}
