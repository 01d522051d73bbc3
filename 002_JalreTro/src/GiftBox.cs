/*
 * Unwraps a gift box when it is pressed. The first press plays the unpack animation and sound.
 * After 0.7 s, the GiftBoxEntity releases its contents into the box's parent, the box moves to z
 * -30, an XMas gift achievement starts at that spot, and the box is destroyed. m_Unpacking blocks
 * repeated presses and marks an unpack in progress. If the box is disabled or saved during the
 * delay, OnDisable and PreSave unpack at once instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GiftBox : InteractableObject
{
    [SerializeField] protected Animation m_Animation;

    protected bool m_Unpacking = false;
    public override void ActionDown(Vector3 mousePosition,int index)
    {
        base.ActionDown(mousePosition,index);
        if (!m_Unpacking)
        {
            m_Unpacking = true;
            m_Animation.CrossFade("GiftUnpack", 0.3F);
            StartCoroutine(Unpack_Method(0.7F));
            SoundManager.Instance.CreateAudio(ForestSounds.XMas_Gift_Unpack, 0, false, transform.parent);
        }
    }
    /// <summary>
    /// Contents unpacked here have their behaviour models finalized at once, without waiting for
    /// the delayed path.
    /// </summary>
    private void OnDisable()
    {
        if (m_Unpacking)
        {
            Run<GiftBoxEntity>((e) =>
            {
                foreach (GameObject g in e.Unpack(GetParentObject().transform.parent))
                {
                    StaticRunChilds<BehaviourModelBase>(g.transform,
                    (b) =>
                    {
                        b.InstantFinalization();
                    }
                    );
                }
            }
            );
            SefDestruct();
        }
    }
    /// <summary>
    /// Unpacks before saving, so the released items are saved, each after its own PreSave, in place
    /// of the half-opened box.
    /// </summary>
    public override void PreSave()
    {
        base.PreSave();
        if (m_Unpacking)
        {
            Run<GiftBoxEntity>((e) =>
            {
                foreach (GameObject g in e.Unpack(GetParentObject().transform.parent))
                {
                    StaticRunChilds<InteractableObject>(g.transform,
                    (m) =>
                    {
                        m.PreSave();
                    }
                    );
                }
            }
            );
            SefDestruct();
        }
    }
    protected IEnumerator Unpack_Method(float time)
    {
        yield return new WaitForSeconds(time);
        ObjectBase ob = GetParentObject();
        Run<GiftBoxEntity>((e) =>
        {
            e.Unpack( GetParentObject().transform.parent);
        }
        );
        // The parent is moved to z -30, and that position is reused for the achievement object.
        Vector3 pos= GetParentObject().transform.position;
        pos.z = -30;
        GetParentObject().transform.position = pos;
        ob.RunChildsObjectScope<AchievementMarker>(
        (m) =>
        {
            AchievementEntity e=m.StartAchievement(AchievementType.XMasGiftUnpack, 0);
            e.ResetRoot();
            e.GetGameObject().transform.position = pos;
        });
        SefDestruct();
    }
    /// <summary>
    /// m_Unpacking is cleared first, so an OnDisable that follows the destruction does not unpack a
    /// second time.
    /// </summary>
    protected void SefDestruct()
    {
        m_Unpacking = false;
        GetParentObject().gameObject.SafeDestroyObject(false);
    }
}
