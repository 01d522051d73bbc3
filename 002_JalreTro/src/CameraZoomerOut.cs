/*
 * Eases the orthographic size back toward the position-based size from CameraZoomer at 3 units per
 * second. Once the two match, it switches the camera controller back to plain CameraZoomer.
 */
using UnityEngine;

public class CameraZoomerOut : CameraZoomer
{
    protected override void Update()
    {
        var cl = GetComponent<CameraControllBase>();
        var cam = cl.GetCamera();
        var p = cam.transform.localPosition;
        var curOrthoSize = GetOrthoSize(p);


        if (curOrthoSize != m_PrevOrthoSize)
        {
            curOrthoSize = Mathf.MoveTowards(m_PrevOrthoSize, curOrthoSize, 3f * Time.deltaTime);

            cam.orthographicSize = curOrthoSize;

            var factor = curOrthoSize / cl.GetInitialOrthoSize();

            cam.transform.localScale = new Vector3(factor, factor, 1f);

            m_PrevOrthoSize = curOrthoSize;

            OnZooming();

        }
        else
        {
            // Reached only when the eased size equals the position-based size, so the handover
            // happens after the transition has finished.
            cl.ChangeZoomer<CameraZoomer>();
        }
    }
}
