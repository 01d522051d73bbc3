/*
 * Hides the SDK's own UI both when this object is enabled and when it is disabled.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using ValraDex;

public class ValraDexIntro : MonoBehaviour
{

    private void OnDisable()
    {
        AlvitroGlobal.ShowSDKUI(false, false);
    }
    private void OnEnable()
    {
        AlvitroGlobal.ShowSDKUI(false, false);
    }
    
}
