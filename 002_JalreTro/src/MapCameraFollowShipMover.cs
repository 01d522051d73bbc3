/*
 * Sails a ship along a map track while the camera follows it. StartMoving starts the ship loop
 * sound, hides labels and the state GUI, stops the camera tween and registers a frame key. Update
 * then runs three phases in order: a 0.5 s wait before departure, travel along the track, and a
 * 0.5 s wait after arrival. The last wait ends by releasing the key and running the callback once.
 * In every phase the field of view eases toward its target and the camera keeps sliding toward the
 * framing of the ship's track position.
 */
using UnityEngine;

public class MapCameraFollowShipMover: MapCameraMoverBase
{
    protected float m_ShipInWaitTime = 0.5f;
    protected bool m_ShipOutWaiting = false;
    protected float m_ShipOutWaitTime = 0.5f;

    protected MapTrack m_MapTrack;
    protected float m_ShipPosition;
    protected MapShip m_Ship;
    protected float m_ShipSpeed;

    protected float m_ZoomSpeed = 0;

    protected float m_FieldView;
    protected float m_FieldViewTarget;

    protected NoArgumentDelegate m_Delegate;

    protected float m_CameraSpeed;

    protected AudioElement m_ShipMove;

    public void StartMoving(MapTrack track, MapShip ship, float view, NoArgumentDelegate d)
    {
        m_ShipMove = SoundManager.Instance.CreateAudioLoop(MapSounds.Map_ShipGoes, transform);
        m_Delegate = d;
        m_MapTrack = track;
        m_Ship = ship;
        Camera cam = GetComponent<CameraControllBase>().GetCamera();
        m_FieldView = cam.fieldOfView;
        m_FieldViewTarget = view;
        TweenAdaptive.Begin(cam.transform).Stop();
        MapStartComponent.Instance.SetLabels(false);
        StateManager.Instance.GetState().SetGuiElementsVisible(false, "State");
        FrameManager.Instance.Register("map_camera_move_" + GetHashCode());
    }

    private void Update()
    {
        MapCameraControll cc = GetComponent<MapCameraControll>();

        m_ZoomSpeed = Mathf.MoveTowards(m_ZoomSpeed, 1f, 2f * Time.deltaTime);

        if (m_FieldView != m_FieldViewTarget)
        {
            float divider = Mathf.Clamp(Mathf.Abs((m_FieldView - m_FieldViewTarget) / 7f), 0.05f, 1f);
            // The zoom peaks at 10 degrees per second, scaled by the gap divider and the
            // half-second m_ZoomSpeed ramp.
            m_FieldView = Mathf.MoveTowards(m_FieldView, m_FieldViewTarget, divider * m_ZoomSpeed * 10f * Time.deltaTime);
            cc.GetCamera().fieldOfView = m_FieldView;
        }

        // This is computed before the phase logic so the camera still has a target during both
        // waits, while the ship is not moving.
        Vector3 shipPosition = m_MapTrack.GetPosition(m_ShipPosition);

        if(m_ShipInWaitTime > 0f)
        {
            m_ShipInWaitTime -= Time.deltaTime;

            if(m_ShipInWaitTime <= 0f)
            {
                SoundManager.Instance.CreateAudio(MapSounds.Map_ShipSignal, 0f, false, transform);
                // Departure is marked by a signal sound and by resuming the ship loop.
                m_ShipMove.Pause(false);
            }
        }
        else if (!m_ShipOutWaiting)
        {
            // m_ShipSpeed reaches 1 after about 1.2 s, since it rises by 0.85 per second.
            m_ShipSpeed = Mathf.Clamp01(m_ShipSpeed + 0.85f * Time.deltaTime);

            float wpLength = Mathf.Max(m_MapTrack.GetLength() - m_ShipPosition, 0f);
            float slowDown = 1f;
            // Within the last 5 units, speed scales with the distance left. With 2.5 units left at
            // full ramp, slowDown is 0.5 and the ship moves 5 units per second. The 0.1 floor
            // keeps at least 1 unit per second, so the ship always reaches the end.
            if (wpLength < 5f)
            {
                slowDown = wpLength / 5f;
            }
            slowDown *= m_ShipSpeed;

            slowDown = Mathf.Max(slowDown, 0.1f);

            m_ShipPosition += slowDown * 10f * Time.deltaTime;
            shipPosition = m_MapTrack.GetPosition(m_ShipPosition);
            float height = m_MapTrack.GetHeight(m_ShipPosition);
            m_Ship.SetPosition(shipPosition, height);

            if (m_ShipPosition >= m_MapTrack.GetLength())
            {
                // On arrival the signal plays again, the loop sound stops and the out wait begins.
                SoundManager.Instance.CreateAudio(MapSounds.Map_ShipSignal, 0f, false, transform, false, new MapAudio());
                m_ShipMove.Stop(); 
                m_ShipOutWaiting = true;
            }
        }
        else if(m_ShipOutWaitTime > 0f)
        {
            m_ShipOutWaitTime -= Time.deltaTime;

            if (m_ShipOutWaitTime <= 0f)
            {
                FrameManager.Instance.Unregister("map_camera_move_" + GetHashCode());
                m_ShipOutWaiting = false;
                // Setting the in wait to float.MaxValue sends every later frame into the first
                // branch. Subtracting deltaTime never brings it to zero, so the ship stays put and
                // the callback cannot fire again.
                m_ShipInWaitTime = float.MaxValue;
                if (m_Delegate != null)
                {
                    m_Delegate();
                    m_Delegate = null;
                }
            }
        }


        // The follow speed ramps to 1 in one second, which caps camera travel toward the ship's
        // look-at position at 70 units per second.
        m_CameraSpeed = Mathf.Clamp01(m_CameraSpeed + 1f * Time.deltaTime);
        Vector3 position = cc.GetLocalPosition();
        position = Vector3.MoveTowards(position, cc.GetLookAtLocalPosition(shipPosition), 70f * m_CameraSpeed * Time.deltaTime);
        cc.SetLocalPosition(position);
    }

    protected void OnDestroy()
    {
        FrameManager.Instance.Unregister("map_camera_move_" + GetHashCode());
    }
}
