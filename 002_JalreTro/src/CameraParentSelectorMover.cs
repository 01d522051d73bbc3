/*
 * Slides the camera's parent between its rest position and a vertical offset, either tweened over
 * 0.7 seconds or at once. Both paths reuse one TweenPosition on the parent.
 */
using UnityEngine;

public class CameraParentSelectorMover : AdvancedMonoBehaviour
{
    [SerializeField] protected float m_YDisplacement = -2;

    public void TweenMainCamera_Internal(bool value)
    {
        TopsManager.Instance.Set(true, "panel");

        Transform from = CameraControll.Instance.GetCamera().transform.parent;
        TweenPosition tween = from.GetComponent<TweenPosition>();
        if (tween == null) tween = UITweener.Begin<TweenPosition>(from.gameObject, 0.7f);
        // Passing true moves the parent from zero down to m_YDisplacement after a 0.1-second
        // delay; false returns it to zero with no delay. The panel flag set above is cleared when
        // the tween finishes.
        tween.m_From = value ? new Vector3(0, 0, 0) : new Vector3(0, m_YDisplacement, 0);
        tween.m_To = value ? new Vector3(0, m_YDisplacement, 0) : new Vector3(0, 0, 0);
        tween.duration = 0.7f;
        tween.delay = value ? .1f : 0;
        tween.Reset();
        tween.Play(true);
        tween.onFinished = () => TopsManager.Instance.Set(false, "panel");
    }

	public void TweenMainCameraInstant_Internal(bool value)
    {
        Transform from = CameraControll.Instance.GetCamera().transform.parent;
        TweenPosition tween = from.GetComponent<TweenPosition>();
        if (tween == null) tween = UITweener.Begin<TweenPosition>(from.gameObject, 0.7f);
        tween.Reset();
        tween.enabled = false;
        // Disables the tween and sets the parent's world position directly, instead of going
        // through the tween's from and to values.
        tween.transform.position = value ? new Vector3(0, m_YDisplacement, 0) : Vector3.zero;
    }

    public virtual void TweenMainCamera(bool value) { TweenMainCamera_Internal(value); }
	public virtual void TweenMainCameraInstant(bool value) { TweenMainCameraInstant_Internal(value); }
}
