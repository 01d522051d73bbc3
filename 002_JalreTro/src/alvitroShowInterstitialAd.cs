/*
 * A component whose Start is empty, so enabling it runs nothing.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using ValraDex;

public class alvitroShowInterstitialAd : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }
}
