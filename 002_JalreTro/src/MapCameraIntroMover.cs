/*
 * Snaps the camera to the intro framing with no animation and stops any running tween. It also
 * enables every map button and hides the "MapAnimation" GUI group, which the intro-to-map mover
 * shows again later.
 */
using UnityEngine;

public class MapCameraIntroMover : MapCameraMoverBase
{
    public void StartMoving(Vector3 to, float fv, float a)
    {
        Camera cam = GetComponent<CameraControllBase>().GetCamera();
        cam.transform.localPosition = to;
        TweenAdaptive.Begin(cam.transform).Stop();
        Vector3 local = cam.transform.localEulerAngles;
        local.x = a;
        cam.transform.localEulerAngles = local;
        cam.fieldOfView = fv;
        SetButtons(false, false, 0);
        StateManager.Instance.GetState().SetGuiElementsVisible(false, "MapAnimation");
    }
}
