/*
 * Button that plays a plastic click on touch and, when triggered, switches the camera to the floor
 * set in m_Floor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FloorButtonDoubleImages : PushUpInsideDoubleImageButton
{
    [SerializeField]
    protected int m_Floor;

    protected override void TouchEnters(Vector3 mousePosition)
    {
        base.TouchEnters(mousePosition);
        SoundManager.Instance.CreateAudio(PickSounds.Plastic, 0, false, transform, true);
    }

    public override void Do()
    {
        StartCoroutine(Method());
    }

    protected System.Collections.IEnumerator Method()
    {
        // The switch waits until the frame that handled the press has finished rendering.
        yield return new WaitForEndOfFrame();
        CameraControll.Instance.SwitchFloor(m_Floor, 0, false);
    }
}
