// Stand-in for UnityEngine.Time: simulated clock advanced by the player loop (EngineHost.Step); timeScale scales deltaTime,
// inside FixedUpdate time/deltaTime report the fixed step as Unity does. realtimeSinceStartup is the simulated unscaled time.
namespace UnityEngine
{
    public static class Time
    {
        internal static double s_Time, s_FixedTime, s_Unscaled;
        internal static float s_Delta, s_UnscaledDelta;
        internal static int s_Frame;
        internal static bool s_InFixed;

        public static float time { get { return (float)(s_InFixed ? s_FixedTime : s_Time); } }
        public static float deltaTime { get { return s_InFixed ? fixedDeltaTime : s_Delta; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get { return (float)s_FixedTime; } }
        public static float unscaledDeltaTime { get { return s_UnscaledDelta; } }
        public static float realtimeSinceStartup { get { return (float)s_Unscaled; } }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get { return s_Frame; } }

        internal static void BeginFrame(float dt)
        {
            s_Frame++;
            s_UnscaledDelta = dt;
            s_Unscaled += dt;
            s_Delta = dt * timeScale;
            s_Time += s_Delta;
        }

        internal static void ResetState()
        {
            s_Time = s_FixedTime = s_Unscaled = 0;
            s_Delta = s_UnscaledDelta = 0f;
            s_Frame = 0;
            s_InFixed = false;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
        }
    }
}
