/*
 * Closes the banner through JalreTroControl whenever this object is disabled. Its other callbacks
 * do nothing.
 */
using UnityEngine;
using ValraDex;

public class AlvitroBannerShow : MonoBehaviour {



    void Start () {

	}

    private void OnEnable()
    {
    }

    private void OnDisable()
    {
        JalreTroControl.Instance.CloseBannerAd();
    }

    void Update () {
		
	}
}
