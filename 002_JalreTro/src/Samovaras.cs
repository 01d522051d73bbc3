/*
 * Samovar that plays tap and voice sounds and animations when pouring changes, and while pouring
 * fills at most one container per frame. A glass snapped into the glass holder takes priority;
 * otherwise the first eligible container in the stream's list is filled. A container is eligible
 * when it accepts from food sources and is below 100 percent.
 */
using System.Collections;
using UnityEngine;

public class Samovaras : WaterStream
{
    [SerializeField]
    protected SoundType m_OpenSoundType;
    [SerializeField]
    protected SoundType m_CloseSoundType;
    [SerializeField]
    protected Animator m_HandleAnim;
    [SerializeField]
    protected Animator m_FaceAnim;
    [SerializeField]
    protected SnapperHolder m_GlassSnapper;

    protected override void SetPouring(bool value, bool silent)
    {
        base.SetPouring(value, silent);

        // Silent changes, such as restores, skip both the audio and the handle and face triggers.
        if (!silent)
        {
            SoundManager.Instance.CreateAudio(value ? this.m_OpenSoundType.m_SoundEnum : this.m_CloseSoundType.m_SoundEnum, 0f, false, this.transform, true);
            SoundManager.Instance.CreateAudio(value ? CastleSounds.Floor2.SamovarasVocal1 : CastleSounds.Floor2.SamovarasVocal2, 0f, false, this.transform, true);
        }
        if (!silent)
        {
            m_HandleAnim.SetTrigger("Turn");
            m_FaceAnim.SetTrigger("Expression");
        }
    }

    protected override IEnumerator FillLiquidContainerMethod()
    {
        Color c = m_Flow.main.startColor.color;

        while (true)
        {
            bool used = false;
            Snapper s = m_GlassSnapper.GetAnySnappedSnapper();
            if (s != null)
            {
                        s.RunChilds((LiquidContainer l) =>
                        {
                            if (l.Parameters().m_CanTakeFrom.Contains(LiquidContainerType.FoodSourceContainer) && l.GetLiquidFillRate() < 100)
                            {
                                // The rate is about 500 units per second, rounded: at 60 fps, 500
                                // × 0.0167 + 0.5 ≈ 8.8, which truncates to 8 units per frame.
                                int amount = (int)(500 * Time.deltaTime + 0.5f);
                                l.ChangeLiquidLevel(amount, null, null, c);
                                used = true;
                            }
                        });
            }

            foreach (LiquidContainer lc in m_Containers)
            {
                // The used flag stops a second container from being filled in the same frame.
                if (!used && lc.Parameters().m_CanTakeFrom.Contains(LiquidContainerType.FoodSourceContainer) && lc.GetLiquidFillRate() < 100)
                {
                    int amount = (int)(500 * Time.deltaTime + 0.5f);
                    lc.ChangeLiquidLevel(amount, null, null, c);
                    used = true;
                }
            }

            yield return null;
        }
    }
}
