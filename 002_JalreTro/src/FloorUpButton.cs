/*
 * Button that moves the camera one floor up from CameraFloorer's current floor, deferred to the
 * end of the frame, and clicks on touch.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FloorUpButton : PushUpInsideInteractable
{
    public override void Do()
    {
        StartCoroutine(Method());
    }

    protected System.Collections.IEnumerator Method()
    {
        yield return new WaitForEndOfFrame();
        
        int floor = CameraControll.Instance.GetComponent<CameraFloorer>().GetCurrentFloor();
        // Logs the floor that was read, on every press, before the switch.
        Debug.Log("alvitro: floor" + floor);
        // No clamping happens here; the requested floor is simply the current floor plus one.
        CameraControll.Instance.SwitchFloor(floor + 1, 0, false);
    }

    protected override void TouchEnters(Vector3 mousePosition)
    {
        base.TouchEnters(mousePosition);
        SoundManager.Instance.CreateAudio(PickSounds.Plastic, 0, false, transform, false);
    }
}
