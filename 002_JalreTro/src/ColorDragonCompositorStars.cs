/*
 * Shows a count of stars, either at once or after half a second with a sound when the count grows.
 */
using System.Collections;
using UnityEngine;

public class ColorDragonCompositorStars : MonoBehaviour
{
    [SerializeField]
    protected ColorDragonCompositorStar[] m_Stars;

    private Coroutine m_EnableCrtn;

    private int prevCount;

    public void SetCount(int cnt, bool manual)
    {
        // Any delayed update still pending is cancelled so that an older count cannot overwrite a
        // newer one.
        if (m_EnableCrtn != null)
        {
            StopCoroutine(m_EnableCrtn);
            m_EnableCrtn = null;
        }
        // A count set at once does not update prevCount, so the next delayed count is compared
        // with the last delayed one.
        if (!manual)
        {
            for (int i = 0; i < m_Stars.Length; i++)
            {
                m_Stars[i].SetOn(i < cnt);
            }
        }
        else
        {
            m_EnableCrtn = StartCoroutine(EnableStars_Delayed(cnt));
        }
    }

    private IEnumerator EnableStars_Delayed(int cnt)
    {
        yield return new WaitForSeconds(0.5f);
        // The sound plays only when the count goes up; for example, going from 1 to 3 plays it,
        // and going from 3 to 2 does not.
        if (prevCount < cnt)
        {
            SoundManager.Instance.CreateAudio(PickSounds.Treasure, 0f, loop: false, base.transform, one_in_the_frame: true);
        }
        for (int i = 0; i < m_Stars.Length; i++)
        {
            m_Stars[i].SetOn(i < cnt);
        }
        prevCount = cnt;
    }
}
