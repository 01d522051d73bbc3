/*
 * Ties the banner to this object's lifetime. On Start it passes the premium flag to the
 * JalreTroControl singleton, and on disable it closes the banner.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using ValraDex;

public class alvitroShowBannerAd : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        AlvitroSingleton<JalreTroControl>.Instance.updateAuth(AlvitroHelper.IsPremiumAccount);
    }

    private void OnDisable()
    {
        AlvitroSingleton<JalreTroControl>.Instance.CloseBannerAd();
    }

    void Update()
    {
        
    }
}
