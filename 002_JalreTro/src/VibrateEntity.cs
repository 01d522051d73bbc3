/*
 * Keeps device vibration running while enabled, through the vibration manager's registry.
 */
using UnityEngine;

public class VibrateEntity : MonoBehaviour {

    private void OnEnable() {
        VibrateManager.Instance.Register(this);
    }
    private void OnDisable() {
        VibrateManager.Instance.Unregister(this);
    }

}
