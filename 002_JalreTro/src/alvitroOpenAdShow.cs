/*
 * Each time this object is enabled, asks the singleton to load the opening ad.
 */
using UnityEngine;

public class alvitroOpenAdShow : MonoBehaviour
{
    private void OnEnable() {
        AlvitroSingleton<JalreTroControl>.Instance.LoadOpenAd();
    }
}
