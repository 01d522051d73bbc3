/*
 * Moves the camera to another floor, either at once or by a tween, and then replaces itself with
 * the user drag mover. During the animated move it blocks input, shows both floors and sets GUI
 * and frame flags, and the tween's finish callback undoes all of these. The instant path sets the
 * final state directly.
 */
using UnityEngine;

public class CameraFloorMover : CameraMoverBase
{
    protected int m_Floor;
    protected float m_Position;

    public void SwitchFloor(int floor, float position, bool instant, float speed)
    {
        m_Floor = floor;
        m_Position = position;

        CameraFloorer floorer = GetComponent<CameraFloorer>();
        CameraZoomerBase zoomer = GetComponent<CameraZoomerBase>();
        int oldFloor = floorer.GetCurrentFloor();
        CameraControllBase camcontroll = GetComponent<CameraControllBase>();
        if (instant)
        {
            floorer.SwitchToFloor(floor);
            // Reads back the clamped floor, so the calls below use a valid index.
            floor = floorer.GetCurrentFloor();
            Rect rect = floorer.GetCurrentFloorRect();
            FloorsManager.Instance.EnableSingleFloor(floor);
            // Setting y to the floor rectangle's y plus the orthographic half-height puts the
            // bottom edge of the view on the floor.
            camcontroll.SetLocalPosition(new Vector3(position, rect.y + camcontroll.GetInitialOrthoSize(), 0));
            RegisterManager.Instance.GetComponent<ElevatorsRegistrator>().MoveToFloor(floor, true);

            TopsManager.Instance.Set(false, "camera");
            FrameManager.Instance.Unregister("floor_change");
            camcontroll.ChangeMover<CameraUserMover>();
        }
        else
        {
            CharacterSelection.Instance.ClosePanel();
            InputProcess.Instance.EnableInputs(false);
            floorer.SwitchToFloor(floor);
            floor = floorer.GetCurrentFloor();
            Rect rect = floorer.GetCurrentFloorRect();
            FloorsManager.Instance.EnableAdditionalFloor(floor);
            AutoDestroyObjectsManager.Instance.Clear(floor);

            TopsManager.Instance.Set(true, "camera");
            FrameManager.Instance.Register("floor_change");

            // Makes every behaviour model finish its current action at once before the camera
            // leaves the floor.
            foreach (var btn in FindObjectsOfType<BehaviourModelBase>())
            {
                btn.InstantFinalization();
            }

            Vector3 from = camcontroll.GetLocalPosition();
            Vector3 to = new Vector3(from.x, rect.y + camcontroll.GetInitialOrthoSize(), from.z);
            to = floorer.LimitPositionForCamera(to, false);
            // Duration grows with vertical distance: 14 units at speed 1 take 14 / 7 = 2 seconds.
            float time = Mathf.Abs(from.y - to.y) / (7 * speed);

            TweenPosition.Begin(camcontroll.GetCamera().gameObject, time, to, from, () =>
            {
                InputProcess.Instance.EnableInputs(true);
                FloorsManager.Instance.EnableSingleFloor(floor);

                TopsManager.Instance.Set(false, "camera");
                FrameManager.Instance.Unregister("floor_change");

                AutoDestroyObjectsManager.Instance.ClearExcept(floor);

                camcontroll.ChangeMover<CameraUserMover>();
            }, UITweener.Method.EaseOut, TweenPositionType.Local);

            RegisterManager.Instance.GetComponent<ElevatorsRegistrator>().MoveToFloor(floor, false);
        }
        GameButtonsAnimator.Instance.Refresh();
    }

    protected void OnDestroy()
    {
        CameraControllBase camcontroll = GetComponent<CameraControllBase>();
        // Removes the camera's position tween so that it no longer moves the camera once this
        // mover is replaced.
        if(camcontroll != null && camcontroll.GetCamera() != null) DestroyImmediate(camcontroll.GetCamera().GetComponent<TweenPosition>());
    }

    public override void PostSave() { }
}
