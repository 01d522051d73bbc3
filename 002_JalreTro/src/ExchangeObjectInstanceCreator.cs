/*
 * Keeps an exchange slot stocked with one item at a time. Every hundredth fixed frame, offset by
 * this instance's hash so different creators check on different frames, it looks for any
 * DynamicObject under m_ExchangeTransform. If there is none, it creates the next item there with
 * its physics bodies disabled and plays the appear animation. When that animation reports its true
 * end, AnimationFinish re-enables the bodies and hides the particles. Creating an item also
 * advances the index of every friend creator, so linked slots step through their lists together.
 * Init must run before the animation callback works, and PostLoad repeats the finish step for
 * restored items.
 */
using UnityEngine;

public class ExchangeObjectInstanceCreator : ObjectInstanceCreatorNoClick
{
    [SerializeField]
    protected Transform m_ExchangeTransform;
    [SerializeField]
    protected Transform m_ParticlesTransform;

    [SerializeField]
    protected OptiTwoStateAnimationController m_Animation;
    [SerializeField]
    protected ExchangeObjectInstanceCreator[] m_Friends;

    [SerializeField]
    protected SoundType[] m_ApearSound;
    [SerializeField]
    protected float m_SoundDelay = 0.4f; // хак, для того чтобы этот момент проходил одновременно с эффектом линьки лягушки, так как этот момент имеет отношение к эффеку освобождения

    /// <summary>
    /// Cached hash code, set once in Init, that offsets the polling frame in FixedUpdate.
    /// </summary>
    protected int m_Hash;

    protected override void Init()
    {
        base.Init();

        // AnimationFinish is reached only through this callback, and only when the animation ends
        // in its true state.
        m_Animation.SetAnimationEndMethod(End_Method);
        m_Hash = GetHashCode();
    }

    protected void End_Method(bool on)
    {
        if (on == true)
        {
            AnimationFinish();
        }
    }

    protected void AnimationFinish()
    {
        StaticRunChilds<PhysicsBody>(m_ExchangeTransform, (b) => 
        {
            // The key is this creator's hash code, the same key used to disable the bodies in
            // AddObjectIfNeeded, so this releases that particular disable.
            b.EnableBy(true, GetHashCode().ToString());
        });

        if (m_ParticlesTransform != null)
        {
            m_ParticlesTransform.gameObject.SetActive(false);
        }

        m_Animation.Play(true, true);
    }

    protected override GameObject CreateObject(int index)
    {
        GameObject result = base.CreateObject(index);

        if (m_Friends != null)
        {
            foreach (ExchangeObjectInstanceCreator c in m_Friends)
            {
                // SetIndex wraps by the friend's own list count, so with 3 prefabs an index of 2
                // becomes 0.
                c.SetIndex(c.GetIndex() + 1);
            }
        }



        return result;
    }

    protected virtual void FixedUpdate()
    {
        // Example: with m_Hash 7 the check runs on fixed frames 93, 193, 293 and so on.
        if ((AdvancedTime.Instance.GetFixedFrame() + m_Hash) % 100 == 0)
        {
            AddObjectIfNeeded(false);
        }
    }

    protected virtual void AddObjectIfNeeded(bool silent)
    {
        bool found = false;

        // Any DynamicObject under the slot counts as occupied; the callback only records that one
        // was found.
        StaticRunChilds<DynamicObject>(m_ExchangeTransform, (b) => {found = true;});

        if (found == false)
        {
            GameObject result = CreateObject();

            result.transform.parent = m_ExchangeTransform;
            // корректировка локальных позиций по грани шестиугольника
            Transform icTransform = result.GetComponent<DynamicObject>().FindInObjectScope("ICTrans");

            Quaternion localRotation = icTransform.localRotation;
            Vector3 localPosition = - icTransform.localPosition;
            localPosition = localRotation * localPosition;

            result.transform.localPosition = localPosition;
            // This replaces the m_InitialScale applied by StaticCreateObject.
            result.transform.localScale = Vector3.one;
            result.transform.localRotation = localRotation;

            // The bodies stay disabled under this creator's key until AnimationFinish re-enables
            // them.
            StaticRunChilds<PhysicsBody>(result.transform, (b) => 
            {
                b.EnableBy(false, GetHashCode().ToString());
            });

            StaticRunChilds<MagicAnimalSproutRelease>(result.transform, 
                (b) =>
                {
                    b.SetInCreator();
                    return;
                }
            );

            // The animation is set to its false state and then played toward true. Reaching true
            // calls End_Method and so AnimationFinish.
            m_Animation.Play(false, true);
            m_Animation.Play(true, false);

            // Silent calls only skip the particles; the sound below still plays.
            if (silent == false && m_ParticlesTransform != null)
            {
                m_ParticlesTransform.gameObject.SetActive(true);
            }

            if (m_ApearSound != null && m_ApearSound.Length > 0)
            {
                // The roll modulo the array length picks a sound: with 3 sounds, a roll of 4001
                // gives index 2.
                SoundManager.Instance.CreateAudio(m_ApearSound[Random.Range(0, 10000) % m_ApearSound.Length], m_SoundDelay, false, transform, true);
            }
        }
    }

    public override void PostLoad()
    {
        base.PostLoad();
        // A restored item never went through the appear sequence, so its bodies are re-enabled and
        // the animation settled here.
        AnimationFinish();
    }

    public bool IsReady()
    {
        bool found = false;
        // True when the slot currently holds a DynamicObject.
        StaticRunChilds<DynamicObject>(m_ExchangeTransform, (b) => {found = true;});
        return found;
    }

    public void DropItem()
    {
        StaticRunChilds<BehaviourModelBase>(m_ExchangeTransform, (b) => 
        {
            // Each behaviour model under the slot is switched to its PostDrag placement model, as
            // happens to items dropped at the pointer.
            b.CreatePlacementModel("PostDrag");
        });
    }
}
