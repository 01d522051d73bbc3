/*
 * Asks JalreTroControl for the banner whenever this object is enabled and closes it whenever it is
 * disabled. Its other callbacks do nothing.
 */
using UnityEngine;
using ValraDex;

public class AlvitroBannerShow : MonoBehaviour {



    void Start () {

	}

    private void OnEnable()
    {
        JalreTroControl.Instance.LoadBannerAd();
    }

    private void OnDisable()
    {
        JalreTroControl.Instance.CloseBannerAd();
    }

    void Update () {
		
	}
}
