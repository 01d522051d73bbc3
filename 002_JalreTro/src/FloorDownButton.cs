/*
 * Button that moves the camera one floor down from the floor CameraFloorer reports, after the
 * current frame ends, and clicks on touch.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FloorDownButton : PushUpInsideInteractable
{
    public override void Do()
    {
        StartCoroutine(Method());
    }

    protected System.Collections.IEnumerator Method()
    {
        yield return new WaitForEndOfFrame();
        int floor = CameraControll.Instance.GetComponent<CameraFloorer>().GetCurrentFloor();
        // No clamping happens here, so on floor 0 this requests floor -1.
        CameraControll.Instance.SwitchFloor(floor - 1, 0, false);
    }

    protected override void TouchEnters(Vector3 mousePosition)
    {
        base.TouchEnters(mousePosition);
        SoundManager.Instance.CreateAudio(PickSounds.Plastic, 0, false, transform, false);
    }
}
