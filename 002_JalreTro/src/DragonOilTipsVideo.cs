/*
 * Plays or hides a hint video. The screen and the taller background appear only once the first
 * frame is ready; hiding pauses the video and restores the background.
 */
using UnityEngine;
using UnityEngine.Video;

public class DragonOilTipsVideo : MonoBehaviour
{
    public VideoPlayer m_video;

    public GameObject screen;
    public Transform background;

    public GameObject blink;

    // Start is called before the first frame update
    void Start()
    {
        // Stopped here so that nothing plays before PlayVideo(0) is called.
        m_video.Stop();

    }

    public bool startFlag = true;

    private VideoPlayer.FrameReadyEventHandler pendingFrameReady;
    private bool pendingOldFrameEvents;

    /// <summary>
    /// A t of exactly 0 starts the video; any other value hides it.
    /// </summary>
    public void PlayVideo(float t)
    {
        if (t == 0)
        {
            if (m_video.isPlaying == false)
            {
                // Declared as null first so the lambda can refer to itself and unsubscribe after
                // the first frame.
                VideoPlayer.FrameReadyEventHandler frameReadyEventHandler = null;
                bool oldFrameEvents = m_video.sendFrameReadyEvents;
                frameReadyEventHandler = (VideoPlayer source, long index) => {

                    // Restores the frame-event setting the player had before the temporary switch
                    // below.
                    m_video.sendFrameReadyEvents = oldFrameEvents;
                    screen.SetActive(true);
                    m_video.Play();

                    background.localScale = new Vector3(2.05f, 10f, 1.7f);
                    m_video.frameReady -= frameReadyEventHandler;
                    pendingFrameReady = null;

                    blink.GetComponent<Animation>().enabled = true; 

                };
                m_video.frameReady += frameReadyEventHandler;
                pendingFrameReady = frameReadyEventHandler;
                pendingOldFrameEvents = oldFrameEvents;
                m_video.sendFrameReadyEvents = true;
                m_video.Play();
            }
        }
        else
        {
            // While the first frame is still pending the screen is inactive, so the pending start
            // is cancelled and the video paused instead.
            if (pendingFrameReady != null)
            {
                m_video.frameReady -= pendingFrameReady;
                m_video.sendFrameReadyEvents = pendingOldFrameEvents;
                pendingFrameReady = null;
                m_video.Pause();
            }
            if (screen.activeSelf == true)
            {
                screen.SetActive(false);
                m_video.Pause();

                background.localScale = new Vector3(2.05f, 4.52f, 1.7f);

            }
        }
     }


}
