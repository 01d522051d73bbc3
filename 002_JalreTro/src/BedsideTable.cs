/*
 * Toggles a drawer open and closed on click, tweening it and switching the physics bodies inside
 * it on or off. ActionDown flips the open flag, SetVisual plays the tween, and EnableComponents
 * toggles bodies both in the listed objects and under the snap points of any holders there. The
 * saved state carries no fields: a record exists only while the drawer is open, and ApplyState
 * reopens it instantly.
 */
using System.Collections.Generic;
using UnityEngine;

public class BedsideTable : InteractableObject
{
    [SerializeField]
    protected SoundType m_OpenSoundType;
    [SerializeField]
    protected SoundType m_CloseSoundType;
    [SerializeField]
    protected List<GameObject> m_ComponentsToToggle = new List<GameObject>();
    [SerializeField]
    protected UITweener m_Tween;
    protected float m_Duration;
    protected bool m_Opened = false;

    protected override void Init()
    {
        // The tween length is cached so SetVisual can shorten it to 0.05 s for instant restores
        // and still restore the full length on later clicks.
        m_Duration = m_Tween.duration;
    }

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        base.ActionDown(mousePosition, index);

        m_Opened = !m_Opened;

        SetVisual(m_Opened, false);

        SoundManager.Instance.CreateAudio(m_Opened ? m_OpenSoundType.m_SoundEnum : m_CloseSoundType.m_SoundEnum, 0f, false, this.transform, true);
    }

    protected void SetVisual(bool open, bool instant)
    {
        m_Tween.duration = instant ? 0.05f : m_Duration;
        // Closing disables bodies only after the tween ends, while opening enables them first so
        // items are usable as the drawer slides. Both callbacks clear themselves and then refresh
        // the polygons.
        if (!m_Opened)
        {
            m_Tween.onFinished = () =>
            {
                this.EnableComponents(false);
                m_Tween.onFinished = null;
                this.Run((PhysicsPolygon p) => { p.ConvertPolygon(); });
            };
        }
        else
        {
            this.EnableComponents(true);
            m_Tween.onFinished = () =>
            {
                m_Tween.onFinished = null;
                this.Run((PhysicsPolygon p) => { p.ConvertPolygon(); });
            };
        }
        m_Tween.Play(m_Opened);
    }

    protected void EnableComponents(bool value)
    {
        // This hash string identifies the drawer as the source passed to every EnableBy call.
        string hash = this.GetHashCode().ToString();

        foreach (GameObject g in m_ComponentsToToggle)
        {
            g.transform.StaticRunChilds((SnapperHolder s) =>
            {
                foreach (Transform t in s.GetSnapTransforms())
                {
                    t.StaticRunChilds((PhysicsBody b) =>
                    {
                        b.EnableBy(value, hash);
                    });
                }
            });

            g.transform.StaticRunChilds((PhysicsBody b) =>
            {
                b.EnableBy(value, hash);
            });
        }
    }

    //Micro Save System
    public override StateMicroSaveData GetState()
    {
        if (!m_Opened)
            return null;

        return new StateMicroSaveData();
    }

    public override void ResetState()
    {
        base.ResetState();
        this.m_Opened = false;
        this.SetVisual(false, true);
    }

    public override void ApplyState(StateMicroSaveData data)
    {
        this.m_Opened = true;

        this.SetVisual(true, true);
    }
}
