/*
 * Shows one animated hint prefab next to a tracked target and reports when it has played long
 * enough to count as seen. Construct hands the root, parent and delay to the tracking base, and
 * the overrides below are the hooks that base drives: CreateObject builds and grows the prefab,
 * SetPosition places it and mirrors it to whichever side stays on screen, and LateUpdate tells the
 * base whether the hint is still alive. Once the animation time has passed, the hint's key is
 * reported to HintsManager exactly once. Stop shrinks the object and then marks the entity
 * finished.
 */
using UnityEngine;

public class HintEntity : TrackingManagerEntityBase
{
    protected string m_PrefabName;
    protected string m_Key;
    protected bool m_KeyRegistered;
    protected bool m_Destruct;
    protected GameObject m_Object;
    protected Transform m_DynamicObject;
    protected float m_AnimationLength;
    protected bool m_Right;
    protected Transform m_AnimationTransform;
    protected float m_Scale;
    public HintEntity(Transform root, Transform parent, Transform dO, string prefabName, string key, float delay, float scale)
    {
        m_Scale = scale;
        m_DynamicObject = dO;
        m_PrefabName = prefabName;
        m_Key = key;
        Construct(root, parent, delay);
    }
    /// <summary>
    /// Loads the prefab from Resources under "Hints/", parents it to m_Parent and grows it from a
    /// near-zero scale to m_Scale over 0.3 s. The animation length defaults to 2 s; each Animation
    /// the StaticRunChilds callback visits overwrites it with its clip length, so when there are
    /// several, the last one visited wins.
    /// </summary>
    protected override void CreateObject()
    {
        GameObject prefab = Resources.Load<GameObject>("Hints/" + m_PrefabName);
        m_Object = GameObject.Instantiate(prefab);
        m_Object.transform.parent = m_Parent;
        m_Object.transform.localScale = .001f * Vector3.one;
        TweenAdaptive.Begin(m_Object).LocalScale(m_Scale * Vector3.one, .3f,true).Go();
        m_AnimationLength = 2;
        AdvancedMonoBehaviour.StaticRunChilds<Animation>(m_Object.transform, (Animation a) =>
        {
            m_AnimationLength = a[a.clip.name].length;
            m_AnimationTransform = a.transform;
        });
    }
    /// <summary>
    /// The probe point is offset right by 1.95 when the hint is on the right side and left by 1.6
    /// otherwise. The side flips to the right only when the left probe leaves the viewport past x
    /// 0, and flips back only when the right probe passes x 1. The hint is then placed on the new
    /// side, and on a change the x scale is tweened to -1 (right) or +1 (left) so the art mirrors.
    /// </summary>
    protected override void SetPosition(Vector3 position)
    {
        var oldPos = m_Right;
        var globalPos = GetPosition(position);
        var c = CameraControll.Instance;
        if (c != null)
        {
            var vp = c.WorldToViewportPoint(globalPos + (m_Right ? new Vector3(1.95f, 0, 0) : new Vector3(-1.6f, 0, 0)));
            if (vp.x < 0 && !m_Right)
                m_Right = true;
            if (vp.x > 1 && m_Right)
                m_Right = false;
        }
        m_Object.transform.position = GetPosition(position);
        if(oldPos != m_Right)
        {
            TweenAdaptive.Begin(m_Object).LocalScale(m_Scale * new Vector3(m_Right ? -1 : 1, 1, 1), .3f,true).Go();
        }
    }
    /// <summary>
    /// On the right side, the point is reflected across the dynamic object's x while keeping y and
    /// z. For example, target x 5 and point x 3 give a delta of -2, flipped to 2, which returns x
    /// 7. Without a dynamic object, or on the left side, the point is returned unchanged.
    /// </summary>
    protected Vector3 GetPosition(Vector3 position)
    {
        if (m_Right && m_DynamicObject != null)
        {
            var pos = m_DynamicObject.position;
            var deltaPos = position - pos;
            deltaPos.x = -deltaPos.x;

            return new Vector3(pos.x + deltaPos.x, position.y, position.z);
        }
        else
        {
            return position;
        }
    }
    public override void Destroy()
    {
        if (m_Object != null)
        {
            GameObjectHelper.SafeDestroyObject(m_Object);
            m_Object = null;
        }
    }
    /// <summary>
    /// The shrink tween sets m_Destruct when it finishes, which makes LateUpdate report the entity
    /// as no longer alive.
    /// </summary>
    public void Stop()
    {
        if(m_Object != null)
            TweenAdaptive.Begin(m_Object).LocalScale(.001f * Vector3.one, .3f,true).FinishMethod(() => m_Destruct = true).Go();

    }

    /// <summary>
    /// The timer starts after the delay plus 0.4 s. With a delay of 1 s and a 2 s clip, the key is
    /// added 3.4 s after m_Time; any clip longer than 4 s is cut off at 4 s. m_KeyRegistered keeps
    /// HintsManager.Add from running more than once. The base result is then kept only while the
    /// object exists and Stop has not finished.
    /// </summary>
    public override bool LateUpdate()
    {
        var anyUpdated = base.LateUpdate();
        var timer = Time.time - m_Time - m_Delay - .4f;
        if (timer > m_AnimationLength || timer > 4)
        {
            if(!m_KeyRegistered)
            {
                m_KeyRegistered = true;
                HintsManager.Instance.Add(m_Key);
            }
        }
        if (anyUpdated)
        {
            anyUpdated = m_Object != null && !m_Destruct;
        }

        return anyUpdated;
    }
    public float GetLength()
    {
        return m_AnimationLength;
    }
    public GameObject GetObject()
    {
        return m_Object;
    }
}
