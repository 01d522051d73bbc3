// Stand-in for the device's screen recorder that RecordingManager drives (the platform screen-capture service):
// nothing is filmed; it keeps whether a recording runs or a finished one is held, logs each call and keeps the last.
using UnityEngine;

public static class ScreenRecorder
{
    static bool s_Recording;

    /// <summary>Whether the device can film its screen (the stand-in device can).</summary>
    public static bool IsAvailable => true;
    /// <summary>A finished recording is held: from StopRecording until Discard or the next StartRecording.</summary>
    public static bool IsRecordingAvailable { get; private set; }
    /// <summary>The last call made, e.g. "StartRecording()"; null before any.</summary>
    public static string LastCall { get; private set; }

    public static void StartRecording() { s_Recording = true; IsRecordingAvailable = false; Record("StartRecording()"); }
    public static void StopRecording() { if (s_Recording) IsRecordingAvailable = true; s_Recording = false; Record("StopRecording()"); }
    /// <summary>Plays the held recording full screen.</summary>
    public static void Preview() { Record("Preview()"); }
    /// <summary>Stores the held recording in the device's gallery.</summary>
    public static void Save() { Record("Save()"); }
    public static void Discard() { IsRecordingAvailable = false; Record("Discard()"); }

    static void Record(string call)
    {
        LastCall = call;
        Debug.Log("[ScreenRecorder] " + call);
    }
}
