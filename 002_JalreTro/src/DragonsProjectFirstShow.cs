/*
 * Plays the DragonProjectFirstShow animation on the first run, and on every later run while area
 * "D" is not owned. The key is written each time the animation plays.
 */
using UnityEngine;

public class DragonsProjectFirstShow : MonoBehaviour
{

    public Animation dragAnim;

    // Start is called before the first frame update
    void Start()
    {
        if(PlayerPrefs.HasKey("dragonProjectFirstShow") == false || ValraDex.AlvitroHelper.GetInnerIAPPremiumAccount("D") == false)
        {
            PlayerPrefs.SetInt("dragonProjectFirstShow", 1);

            dragAnim.Play("DragonProjectFirstShow");
        }
    }

}
