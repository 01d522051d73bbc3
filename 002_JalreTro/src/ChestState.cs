/*
 * Chest lid that toggles on click and starts open. Its holder object is scaled to full or zero
 * size, after a short delay unless the change is silent, its physics bodies follow the open state,
 * and the lid animation plays. Only the open flag is saved, and restores apply it silently.
 */
using UnityEngine;

public class ChestState : InteractableObject
{
    [SerializeField]
    protected GameObject m_ObjectsSH;
    [SerializeField]
    protected OptiTwoStateAnimationController m_Animator;

    protected bool m_IsOpen = true;

    private Coroutine m_PendingScale;

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        base.ActionDown(mousePosition, index);

        this.m_IsOpen = !this.m_IsOpen;
        this.ToggleChestSilent(this.m_IsOpen, false);
    }

    protected virtual void ToggleChestSilent(bool o, bool silent)
    {
        if (silent)
        {
            if (o)
                m_ObjectsSH.transform.localScale = Vector3.one;
            else
                m_ObjectsSH.transform.localScale = Vector3.zero;
        }
        else
        {
            if (m_PendingScale != null)
                this.StopCoroutine(m_PendingScale);
            if (o)
            {
                // Opening shows the contents after 0.2 s, and closing hides them after 0.3 s.
                m_PendingScale = this.StartCoroutine(this.DelayedMethod(() => m_ObjectsSH.transform.localScale = Vector3.one, 0.2f));
            }
            else
            {
                m_PendingScale = this.StartCoroutine(this.DelayedMethod(() => m_ObjectsSH.transform.localScale = Vector3.zero, 0.3f));
            }
        }
        this.CalcColliders(o);

        if (!silent)
        {
            SoundManager.Instance.CreateAudio(o ? CastleSounds.ChestOpen : CastleSounds.ChestClose, 0f, false, this.transform, true);
        }

        // The animator's state is the inverse of open.
        m_Animator.Play(!o, silent);
    }

    protected void CalcColliders(bool o)
    {
        m_ObjectsSH.transform.StaticRunChilds((PhysicsBody b) =>
        {
            // Bodies are toggled under the key chest.
            b.EnableBy(o, "chest");
        });
    }

    //Micro Save System
    public override StateMicroSaveData GetState()
    {
        return new BoolMicroSaveData { ValueB = m_IsOpen };
    }

    public override void ResetState()
    {
        // Only cancels pending delayed scale changes; the open flag is kept.
        base.StopAllCoroutines();
    }

    public override void ApplyState(StateMicroSaveData data)
    {
        // Other save data types are ignored.
        if (data is BoolMicroSaveData)
        {
            BoolMicroSaveData save = (BoolMicroSaveData)data;

            this.m_IsOpen = save.ValueB;
            this.ToggleChestSilent(this.m_IsOpen, true);
        }
    }

    public bool IsOpen()
    {
        return m_IsOpen;
    }
}
