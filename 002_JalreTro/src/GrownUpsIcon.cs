/*
 * Holds a static instance for its lifetime. OpenGrownUps plays a click sound and asks GrownUps to
 * start the kid lock before the parents' panel can open.
 */
using UnityEngine;
using UnityEngine.UI;

public class GrownUpsIcon : AdvancedMonoBehaviour
{
    public static GrownUpsIcon Instance;
    
    protected void Awake()
    {
        InstanceStart<GrownUpsIcon>(ref Instance);
    }
    protected void OnDestroy()
    {
        InstanceStop<GrownUpsIcon>(ref Instance);
    }

    public void OpenGrownUps()
    {
        SoundManager.Instance.CreateAudio(PickSounds.Plastic, 0, false, transform, false);
        GrownUps.Instance.Open();
    }
}
