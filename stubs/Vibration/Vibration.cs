// Stand-in for the vendored mobile vibration plugin (static class Vibration): there is no motor, so the
// device stand-in records the last call and logs it.
using UnityEngine;

public static class Vibration
{
    /// <summary>The last call made, e.g. "Vibrate([1,900], 2)" or "Cancel()"; null before any.</summary>
    public static string LastCall { get; private set; }

    /// <summary>Android-style pattern (off/on times in ms), repeated from index repeat; -1 plays it once.</summary>
    public static void Vibrate(long[] pattern, int repeat)
    {
        Record("Vibrate([" + string.Join(",", pattern ?? new long[0]) + "], " + repeat + ")");
    }

    public static void Cancel() { Record("Cancel()"); }

    private static void Record(string call)
    {
        LastCall = call;
        Debug.Log("[Vibration] " + call);
    }
}
